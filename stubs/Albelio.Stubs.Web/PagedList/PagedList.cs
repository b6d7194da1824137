// Stand-in for the PagedList package (not served): the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PagedList
{
    public interface IPagedList
    {
        int PageNumber { get; }
        int PageSize { get; }
        int PageCount { get; }
        int TotalItemCount { get; }
        bool HasPreviousPage { get; }
        bool HasNextPage { get; }
    }

    public interface IPagedList<out T> : IPagedList, IEnumerable<T>
    {
    }

    /// <summary>
    /// One page (1-based page number) of a sequence.
    /// </summary>
    public class PagedList<T> : List<T>, IPagedList<T>
    {
        public PagedList(IEnumerable<T> superset, int pageNumber, int pageSize)
        {
            if (pageNumber < 1)
                throw new ArgumentOutOfRangeException(nameof(pageNumber), pageNumber, "PageNumber cannot be below 1.");
            if (pageSize < 1)
                throw new ArgumentOutOfRangeException(nameof(pageSize), pageSize, "PageSize cannot be less than 1.");
            // This stub reads the whole sequence into a list. The package counts the source and
            // takes only the page, so an IQueryable source is read in full here.
            var all = superset == null ? new List<T>() : superset.ToList();
            TotalItemCount = all.Count;
            PageNumber = pageNumber;
            PageSize = pageSize;
            PageCount = (int)Math.Ceiling(TotalItemCount / (double)pageSize);
            AddRange(all.Skip((pageNumber - 1) * pageSize).Take(pageSize));
        }

        public int PageNumber { get; }
        public int PageSize { get; }
        public int PageCount { get; }
        public int TotalItemCount { get; }
        public bool HasPreviousPage => PageNumber > 1;
        public bool HasNextPage => PageNumber < PageCount;
    }

    public static class PagedListExtensions
    {
        public static IPagedList<T> ToPagedList<T>(this IEnumerable<T> superset, int pageNumber, int pageSize)
        {
            return new PagedList<T>(superset, pageNumber, pageSize);
        }
    }
}
