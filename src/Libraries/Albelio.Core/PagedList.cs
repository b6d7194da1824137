/*
 * Holds one page of a sequence as a List, with the total count and the page count derived from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Core
{
    /// <summary>
    /// Paged list (0-based page index)
    /// </summary>
    [Serializable]
    public class PagedList<T> : List<T>, IPagedList<T>
    {
        /// <summary>
        /// Runs two queries on the source: a count, then the Skip/Take page.
        /// </summary>
        public PagedList(IQueryable<T> source, int pageIndex, int pageSize)
            : this(source.Count(), pageIndex, pageSize)
        {
            AddRange(source.Skip(pageIndex * pageSize).Take(pageSize).ToList());
        }

        public PagedList(IList<T> source, int pageIndex, int pageSize)
            : this(source.Count, pageIndex, pageSize)
        {
            AddRange(source.Skip(pageIndex * pageSize).Take(pageSize).ToList());
        }

        /// <summary>
        /// The source is taken as the page already, and totalCount is used as given.
        /// </summary>
        public PagedList(IEnumerable<T> source, int pageIndex, int pageSize, int totalCount)
            : this(totalCount, pageIndex, pageSize)
        {
            AddRange(source);
        }

        private PagedList(int totalCount, int pageIndex, int pageSize)
        {
            TotalCount = totalCount;
            // Rounds up: 23 items at 10 per page make 3 pages; a page size of 0 or less gives 0
            // pages.
            TotalPages = pageSize > 0 ? (int)Math.Ceiling(totalCount / (double)pageSize) : 0;
            PageSize = pageSize;
            PageIndex = pageIndex;
        }

        public int PageIndex { get; }
        public int PageSize { get; }
        public int TotalCount { get; }
        public int TotalPages { get; }
        public bool HasPreviousPage => PageIndex > 0;
        /// <summary>
        /// With 3 pages, index 1 has a next page and index 2 does not.
        /// </summary>
        public bool HasNextPage => PageIndex + 1 < TotalPages;
    }
}
