// Stand-in for DbLinq, which no package registry serves. Light.Framework.SQLExecuter only holds a
// DataContext in a static property, so the type is all there is.
namespace DbLinq.Data.Linq
{
    public class DataContext
    {
    }
}
