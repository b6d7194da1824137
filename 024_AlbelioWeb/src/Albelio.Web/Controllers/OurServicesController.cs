/*
 * Presents projects under the "ourservices" routes: an index list with thumbnails, a navigation
 * partial, a details page with look items and a project menu, and a look page that marks one look
 * within a project. Projects come from GetProjects, which is cached per language and store. The
 * details page reads items through GetProjectItems, which is cached per project, language and
 * store. Look goes through GetAllProjects instead, which rebuilds every project with its look
 * items from uncached item calls. In every path, look items are those with Category 1, sorted by
 * DisplayOrder and then by descending Id, and each gets an image URL from getImage.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Helpers;
using Albelio.Core.Domain.Media;
using Albelio.Services.Fenmetor.External;
using Albelio.Services.Fenmetor.Project;
using Albelio.Services.Logging;
using Albelio.Services.Media;
using Albelio.Web.Framework.Controllers;
using Albelio.Web.Models.Fenmetor.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    public class OurServicesController : BasePublicController
    {
        IProjectService _projectService;
        private readonly ICacheManager _cacheManager;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;
        private IPictureService _pictureService;

        public OurServicesController(IProjectService projectService, ICacheManager cacheManager, IWorkContext workContext, IStoreContext storeContext, IPictureService pictureService)
        {
            this._projectService = projectService;
            this._cacheManager = cacheManager;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
        }

        /// <summary>
        /// Gives "" when the picture lookup returns null, so ImageUrl is never null.
        /// </summary>
        private string getImage(int id)
        {
            var picture = _pictureService.GetPictureById(id);
            if (picture != null)
            {
                return this._pictureService.GetPictureUrl(picture);
            }
            return "";
        }

        /// <summary>
        /// The cache key includes language and store IDs, so each pair holds its own project list;
        /// the factory runs only on a miss.
        /// </summary>
        private IList<Albelio.Services.Fenmetor.Project.Project> GetProjects()
        {
            return _cacheManager.Get($"FENMETOR.PROJECTS_{_workContext.WorkingLanguage.Id}_{_storeContext.CurrentStore.Id}", () =>
            {
                return _projectService.GetProjects(1).ToList();
            });
        }

        /// <summary>
        /// Builds a full view model for every cached project: a thumbnail URL, plus look items
        /// fetched from the service without caching. The cost therefore grows with the number of
        /// projects on each call.
        /// </summary>
        private ProjectsViewModel GetAllProjects()
        {
            ProjectsViewModel pvm = new ProjectsViewModel();

            var projects = GetProjects().ToList();
            foreach (var data in projects)
            {
                string thumbnail = "";
                // A project without a PictureId keeps an empty thumbnail.
                if (data.PictureId != null)
                {
                    var picture = _pictureService.GetPictureById((int)data.PictureId);
                    if (picture != null)
                    {
                        thumbnail = this._pictureService.GetPictureUrl(picture);
                    }
                }

                ProjectViewModel pvm1 = new ProjectViewModel();
                pvm1.project = data;
                pvm1.Thumbnail = thumbnail;

                var items = _projectService.GetItems(data.Id, true);
                // Items whose Category is null fail Equals(1) and are dropped, which keeps
                // Category.Value safe below. For items (DisplayOrder 1, Id 4), (1, 7) and (0, 2),
                // the order is Id 2, then 7, then 4.
                var itemlook = items.Where(x => x.Category.Equals(1)).OrderBy(x => x.DisplayOrder).ThenByDescending(x => x.Id);
                pvm1.Looks = itemlook.Select(c => new Item()
                {
                    Id = c.Id,
                    Category = c.Category.Value,
                    ProjectId = c.ProjectId,
                    Description = c.Description,
                    MetaDescription = c.MetaDescription,
                    MetaTitle = c.MetaTitle,
                    MetaKeywords = c.MetaKeywords,
                    Name = c.Name,
                    Title = c.Title,
                    SystemName = c.SystemName,
                    Body = c.Body,
                    PictureId = c.PictureId,
                    ImageUrl = getImage(c.PictureId)
                }).ToList();
                pvm.Projects.Add(pvm1);
            }

            return pvm;
        }

        /// <summary>
        /// The key adds the project ID, so items of different projects are cached separately, e.g.
        /// "FENMETOR.PROJECTS.ITEMS_12_2_1".
        /// </summary>
        private IList<Albelio.Services.Fenmetor.Project.ProjectItem> GetProjectItems(int projectId)
        {
            return _cacheManager.Get($"FENMETOR.PROJECTS.ITEMS_{projectId}_{_workContext.WorkingLanguage.Id}_{_storeContext.CurrentStore.Id}", () =>
            {
                return _projectService.GetItems(projectId, true).ToList();
            });
        }

        /// <summary>
        /// Lists projects with thumbnails only; look items are not loaded here.
        /// </summary>
        [Route("ourservices")]
        public ActionResult Index()
        {
            var vm = new List<ProjectViewModel>();
            var projects = GetProjects();
            foreach (var data in projects)
            {
                string thumbnail = "";
                if (data.PictureId != null)
                {
                    var picture = _pictureService.GetPictureById((int)data.PictureId);
                    if (picture != null)
                    {
                        thumbnail = this._pictureService.GetPictureUrl(picture);
                    }
                }
                ProjectViewModel pvm = new ProjectViewModel();
                pvm.project = data;
                pvm.Thumbnail = thumbnail;

                vm.Add(pvm);
            }
            return View(vm);
        }

        [ChildActionOnly]
        public ActionResult Navigation(bool? isMobile = false)
        {
            var projects = GetProjects();
            // As in the lookbook navigation, isMobile is put in ViewBag only when true.
            if (isMobile.HasValue)
            {
                if (isMobile.Value)
                {
                    this.ViewBag.isMobile = "true";
                }
            }

            return PartialView(projects);
        }

        [Route("ourservices/{seoname}")]
        public ActionResult details(string seoname)
        {
            ProjectViewModel pvm = new ProjectViewModel();
            if (!string.IsNullOrEmpty(seoname))
            {
                var projects = GetProjects();
                // The project is found by a case-insensitive SystemName match, and an unknown name
                // returns 404. An empty seoname skips all of this and renders an empty model whose
                // project is null.
                pvm.project = projects.FirstOrDefault(x => x.SystemName.Equals(seoname, StringComparison.OrdinalIgnoreCase));
                if (pvm.project == null)
                    return HttpNotFound();
                var items = GetProjectItems(pvm.project.Id);

                // Uses the same Category 1 filter and ordering as GetAllProjects, but over the
                // cached item list.
                var itemlook = items.Where(x => x.Category.Equals(1)).OrderBy(x => x.DisplayOrder).ThenByDescending(x => x.Id);
                pvm.Looks = itemlook.Select(c => new Item()
                {
                    Id = c.Id,
                    Category = c.Category.Value,
                    ProjectId = c.ProjectId,
                    Description = c.Description,
                    MetaDescription = c.MetaDescription,
                    MetaTitle = c.MetaTitle,
                    MetaKeywords = c.MetaKeywords,
                    Name = c.Name,
                    Title = c.Title,
                    SystemName = c.SystemName,
                    Body = c.Body,
                    PictureId = c.PictureId,
                    ImageUrl = getImage(c.PictureId)
                }).ToList();

                // The menu has one entry per project, with SystemName as value and Name as text.
                // An entry is marked selected when its name matches seoname, ignoring case.
                var menu = new List<SelectListItem>();
                foreach (var p in projects)
                {
                    var item = new SelectListItem { Value = p.SystemName, Text = p.Name, Selected = p.SystemName.Equals(seoname, StringComparison.OrdinalIgnoreCase) };
                    menu.Add(item);
                }
                pvm.Navigation = menu;
            }

            return View(pvm);
        }


        public ActionResult Look(string projectseoname, string seoname)
        {
            if (!string.IsNullOrWhiteSpace(projectseoname) && !string.IsNullOrEmpty(seoname))
            {

                // Rebuilds every project with its images on each call, then picks one by
                // case-insensitive SystemName.
                var projects = GetAllProjects().Projects;
                ProjectViewModel project = projects.FirstOrDefault(c => c.project.SystemName.Equals(projectseoname,
                StringComparison.OrdinalIgnoreCase));
                if (project != null)
                {
                    int TotalLooks = project.Looks.Count;


                    LookViewModel lvm = new LookViewModel() { ProjectName = project.project.Title, ProjectSeoName = project.project.SystemName, ProjectTitle = project.project.Title, ProjectDescription = project.project.Description, TotalLooks = TotalLooks };
                    // LookNumber is the one-based position in the sorted looks. If the third
                    // look's SystemName matches seoname, Counter becomes 3 and that item alone in
                    // this pass is marked selected. If none matches, Counter keeps whatever
                    // LookViewModel starts with.
                    for (int i = 0; i < TotalLooks; i++)
                    {
                        var look = project.Looks[i];

                        var litem = new Item()
                        {
                            Id = look.Id,
                            ProjectId = look.ProjectId,
                            Category = look.Category,
                            Name = look.Name,
                            Title = look.Title,
                            Description = look.Description,
                            Body = look.Body,
                            ImageUrl = look.ImageUrl,
                            MetaDescription = look.MetaDescription,
                            MetaTitle = look.MetaTitle,
                            MetaKeywords = look.MetaKeywords,
                            SystemName = look.SystemName,
                            isSelected = false,
                            LookNumber = (i + 1)
                        };
                        if (look.SystemName.Equals(seoname, StringComparison.OrdinalIgnoreCase))
                        {
                            lvm.Counter = (i + 1);
                            litem.isSelected = true;

                        }
                        lvm.Look.Add(litem);
                    }

                    return View(lvm);
                }
            }

            // Reached for blank names or an unknown project; the view is rendered with no model.
            return View();
        }

        /// <summary>
        /// Accepts any POST and answers with an empty body.
        /// </summary>
        [HttpPost]
        public ActionResult SubmitForm()
        {
            return Content("");
        }
    }
}
