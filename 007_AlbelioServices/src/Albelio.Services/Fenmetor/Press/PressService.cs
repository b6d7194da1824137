/*
 * Lists, reads, adds, updates and deletes press clippings through one repository.
 */
using System.Collections.Generic;
using System.Linq;
using Albelio.Core.Data;

namespace Albelio.Services.Fenmetor.Press
{
    /// <summary>
    /// The press clippings
    /// </summary>
    public class PressService : IPressService
    {
        private readonly IRepository<Press> _pressRepository;

        public PressService(IRepository<Press> pressRepository)
        {
            this._pressRepository = pressRepository;
        }

        public IList<Press> GetRecords()
        {
            // Lowest DisplayOrder first; among clippings with equal order, the newest PressDate
            // comes first.
            return _pressRepository.Table.OrderBy(p => p.DisplayOrder).ThenByDescending(p => p.PressDate).ToList();
        }

        public Press GetById(int id)
        {
            return _pressRepository.GetById(id);
        }

        public void Insert(Press press)
        {
            _pressRepository.Insert(press);
        }

        /// <summary>
        /// Updates the title, date and display order of a clipping (and its picture, where one is given); 1 if found, else 0
        /// </summary>
        public int Update(Press press)
        {
            // Values are copied onto the stored entity; 0 is returned when no clipping has this
            // id, and nothing is written.
            var _press = _pressRepository.GetById(press.Id);
            if (_press == null) return 0;

            _press.Title = press.Title;
            _press.PressDate = press.PressDate;
            _press.DisplayOrder = press.DisplayOrder;
            // A PictureId of 0 or less keeps the stored picture, so a caller can leave the picture
            // unchanged by passing 0.
            if (press.PictureId > 0) _press.PictureId = press.PictureId;
            _pressRepository.Update(_press);

            return 1;
        }

        public void Delete(int id)
        {
            var press = _pressRepository.GetById(id);
            // An unknown id is silently ignored.
            if (press != null)
                _pressRepository.Delete(press);
        }
    }
}
