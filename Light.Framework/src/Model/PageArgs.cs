/*
 * Holds paging settings and a result count, and derives the page count from them.
 */
namespace Light.Framework.Model
{
    public class PageArgs
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalResults { get; set; }
        public int TotalPages 
        { 
            get 
            {
                int pages = TotalResults / PageSize;
                // A remainder adds a partial page: 25 results at size 10 give 2, then 3.
                if ((TotalResults % PageSize) != 0)
                {
                    pages++;
                }
                return pages;
            }
        }
    }
}
