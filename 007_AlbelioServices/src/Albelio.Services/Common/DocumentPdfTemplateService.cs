/*
 * Reads and updates document PDF template records through a repository, and publishes an
 * entity-updated event after each update. Lookups by id or by name return null early for an id of
 * 0 or a blank name, without querying the repository. The list method loads the whole table.
 */
using Albelio.Core.Data;
using Albelio.Core.Domain.Common;
using Albelio.Services.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Services.Common
{
    public class DocumentPdfTemplateService : IDocumentPdfTemplateService
    {
        private readonly IRepository<DocumentPdfTemplate> _documentPdfTemplateRepository;
        private readonly IEventPublisher _eventPublisher;

        public DocumentPdfTemplateService(IRepository<DocumentPdfTemplate> documentPdfTemplateRepository,
            IEventPublisher eventPublisher)
        {
            this._documentPdfTemplateRepository = documentPdfTemplateRepository;
            this._eventPublisher = eventPublisher;
        }

        public DocumentPdfTemplate GetDocumentPdfTemplateById(int documentPdfTemplateId)
        {
            // An id of 0 returns null without a repository call. Any other id goes to GetById.
            if (documentPdfTemplateId == 0)
                return null;
            return _documentPdfTemplateRepository.GetById(documentPdfTemplateId);
        }

        public DocumentPdfTemplate GetDocumentPdfTemplateByName(string documentPdfTemplateName)
        {
            if (string.IsNullOrWhiteSpace(documentPdfTemplateName))
                return null;

            // Compares the name exactly as given, through the repository's queryable Table. It
            // returns the first match, or null when no record matches.
            return _documentPdfTemplateRepository.Table.FirstOrDefault(c => c.Name == documentPdfTemplateName);
        }

        public IList<DocumentPdfTemplate> GetDocumentPdfTemplates()
        {
            // Materializes every template record, with no filtering or ordering.
            return _documentPdfTemplateRepository.Table.ToList();
        }

        public void UpdateDocumentPdfTemplate(DocumentPdfTemplate documentPdfTemplate)
        {
            if (documentPdfTemplate == null)
                throw new ArgumentNullException("documentPdfTemplate");

            // The event is published only after Update returns without throwing, so listeners are
            // not notified of a failed update.
            _documentPdfTemplateRepository.Update(documentPdfTemplate);

            //event notification
            _eventPublisher.EntityUpdated(documentPdfTemplate);
        }
    }
}
