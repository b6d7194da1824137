/*
 * Contract for listing press records, fetching one by id, and inserting, updating and deleting
 * them.
 */
using System.Collections.Generic;

namespace Albelio.Services.Fenmetor.Press
{
    public interface IPressService
    {
        IList<Press> GetRecords();

        Press GetById(int id);

        void Insert(Press press);

        int Update(Press press);

        void Delete(int id);
    }
}
