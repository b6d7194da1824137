/*
 * Holds a visitor count together with the moment it was logged, stamped when the object is
 * created.
 */
using System;

namespace Albelio.Core.Domain.Service
{
    public partial class VisitorLog : BaseEntity
    {
        public VisitorLog()
        {

            // DateTime.Now gives the machine's local time, not UTC.
            this.VisitedOn = DateTime.Now;
        }

        /// <summary>
        /// Visitor
        /// </summary>
        public long Visitors { get; set; }

        /// <summary>
        /// VistedOn
        /// </summary>
        public DateTime VisitedOn { get; set; }
    }
}
