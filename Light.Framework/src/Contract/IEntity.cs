/*
 * Contract every component entity meets: an integer ID, a validation state with its message, and
 * field maps for searching and ordering.
 */
using System.Collections.Generic;

namespace Light.Framework.Contract
{
    /// <summary>
    /// 实体
    /// </summary>
    public interface IEntity
    {
        int ID { get; set; }

        bool IsValidated { get; }

        string GetErrorMessage();

        Dictionary<string, string> GetSearchFields();

        Dictionary<string, string> GetOrderFields();
    }
}
