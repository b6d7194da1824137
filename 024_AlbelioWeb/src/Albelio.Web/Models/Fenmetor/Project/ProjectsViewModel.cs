/*
 * View models for project pages. ProjectsViewModel lists ProjectViewModel entries, each pairing a
 * Project with a thumbnail, look items and a SelectListItem navigation list. LookViewModel carries
 * one project's details, neighbouring seo names, counts and items. Every constructor creates its
 * lists, so views get empty collections rather than nulls.
 */
using Albelio.Core.Domain.Helpers;
using Albelio.Services.Fenmetor.Project;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
namespace Albelio.Web.Models.Fenmetor.Project
{
    public class ProjectsViewModel
    {
        public ProjectsViewModel()
        {
            Projects = new List<ProjectViewModel>();
        }

        public List<ProjectViewModel> Projects { get; set; }

    }

    public class ProjectViewModel
    {
        public ProjectViewModel()
        {
            Looks = new List<Item>();
            Navigation = new List<SelectListItem>();
        }

        public Services.Fenmetor.Project.Project project {get;set;}

        public string Thumbnail { get; set; }

        public IList<Item> Looks { get; set; }

        /// <summary>
        /// SelectListItem supplies a text and value pair per entry, along with a Selected flag that
        /// the view can use to mark the current entry.
        /// </summary>
        public List<SelectListItem> Navigation { get; set; }
    }
	/// <summary>
	/// This is a separate type from the Lookbook namespace's LookViewModel of the same name, so a
	/// file importing both namespaces must qualify it.
	/// </summary>
	public class LookViewModel
	{
		public LookViewModel()
		{
			Look = new List<Item>();
		}
		public string ProjectName { get; set; }
		public string ProjectTitle { get; set; }
		public string ProjectDescription { get; set; }
		public string ProjectSeoName { get; set; }
		public string PrevSeoName { get; set; }
		public string NextSeoName { get; set; }
		public int TotalLooks { get; set; }
		public int Counter { get; set; }

		public IList<Item> Look { get; set; }
	}
}
