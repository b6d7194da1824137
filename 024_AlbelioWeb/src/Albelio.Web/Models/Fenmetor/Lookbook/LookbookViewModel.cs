/*
 * View models for the lookbook pages. LookbookViewModel lists collections, with CollectieActive
 * naming the active one, and each CollectieViewModel pairs a Collection with a thumbnail plus its
 * look and campaign items. LookViewModel carries one collection's details, neighbouring seo names,
 * counts and items.
 */
using Albelio.Core.Domain.Helpers;
using Albelio.Services.Fenmetor.Collection;
using System.Collections.Generic;
using System.Web;

namespace Albelio.Web.Models.Fenmetor.Lookbook
{
	public class LookbookViewModel
	{

		/// <summary>
		/// The lists are created here, so views can loop over Collecties, Looks, Campaigns and Look
		/// without a null check.
		/// </summary>
		public LookbookViewModel()
		{
			Collecties = new List<CollectieViewModel>();
		}

		public List<CollectieViewModel> Collecties { get; set; }

		public string CollectieActive { get; set; }

	}

	public class CollectieViewModel
	{
		public CollectieViewModel()
		{
			Looks = new List<Item>();
			Campaigns = new List<Item>();
		}

		public Services.Fenmetor.Collection.Collection Collectie { get; set; }

		public string Thumbnail { get; set; }

		public IList<Item> Looks { get; set; }

		public IList<Item> Campaigns { get; set; }
	}

	public class LookViewModel
	{
		public LookViewModel()
		{
			Look = new List<Item>();
		}
		public string CollectionName { get; set; }
		public string CollectionTitle { get; set; }
		public string CollectionDescription { get; set; }
		public string CollectionSeoName { get; set; }
		public string PrevSeoName { get; set; }
		public string NextSeoName { get; set; }
		public int TotalLooks { get; set; }
		public int Counter { get; set; }

		public IList<Item> Look { get; set; }
	}
}
