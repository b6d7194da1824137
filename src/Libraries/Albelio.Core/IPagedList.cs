/*
 * Contract for a list that holds one page of results, together with the paging figures needed to
 * show page navigation.
 */
using System.Collections.Generic;

namespace Albelio.Core
{
    /// <summary>
    /// Paged list
    /// </summary>
    public interface IPagedList<T> : IList<T>
    {
        int PageIndex { get; }
        int PageSize { get; }
        int TotalCount { get; }
        int TotalPages { get; }
        bool HasPreviousPage { get; }
        bool HasNextPage { get; }
    }
}
