/*
 * Finds the category group set in RkeeperInfo.SolvonorCategoryGroup among the top-level hierarchy,
 * then checks for or fetches a child category inside that group by GUID. Each lookup compares
 * GUIDs parsed from GuidString and treats blank strings as Guid.Empty. Each method returns null or
 * false when a step finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper
{
	public static class Rk7ReferenceInfoClassificatorGroupsExtension
	{
		public static Rk7ReferenceItemClassificatorGroup ToSolvonorCategoryGroup(this Rk7ReferenceInfoClassificatorGroups value, RkeeperInfo rKeeper)
		{
			if (value == null)
				return null;
			var hierarchyCategories = value.Hierarchy;
			if (hierarchyCategories == null)
				return null;
			// SingleOrDefault throws if two groups carry the configured GUID. new Guid throws on a
			// non-blank string that is not a valid GUID. A blank GuidString becomes Guid.Empty, so
			// it matches only when the configured GUID is empty too.
			var category = hierarchyCategories.SingleOrDefault(cg => (String.IsNullOrWhiteSpace(cg.GuidString) ? Guid.Empty : new Guid(cg.GuidString)).Equals(rKeeper.SolvonorCategoryGroup.Guid));
			return category;
		}

		public static List<Rk7ReferenceItemClassificatorGroup> ToSolvonorCategoryList(this Rk7ReferenceInfoClassificatorGroups value, RkeeperInfo rKeeper)
		{
			if (value == null)
				return null;
			var category = value.ToSolvonorCategoryGroup(rKeeper);
			return category?.Hierarchy;
		}

		public static bool CheckSolvonorCategory(this Rk7ReferenceInfoClassificatorGroups value, Guid categoryGuid, RkeeperInfo rKeeper)
		{
			if (value == null)
				return false;
			// An empty GUID is rejected up front because blank child GuidStrings also map to
			// Guid.Empty and would otherwise match.
			if (categoryGuid.Equals(Guid.Empty))
				return false;
			var solvonorCategoryList = value.ToSolvonorCategoryList(rKeeper);
			if (solvonorCategoryList == null || solvonorCategoryList.Count <= 0)
				return false;
			var result = solvonorCategoryList.Any(cg => (String.IsNullOrWhiteSpace(cg.GuidString) ? Guid.Empty : new Guid(cg.GuidString)).Equals(categoryGuid));
			return result;
		}

		public static Rk7ReferenceItemClassificatorGroup GetCategory(this Rk7ReferenceInfoClassificatorGroups value, Guid categoryGuid, RkeeperInfo rKeeper)
		{
			if (categoryGuid.Equals(Guid.Empty))
				return null;
			if (value == null)
				return null;
			var solvonorCategoryList = value.ToSolvonorCategoryList(rKeeper);
			if (solvonorCategoryList == null)
				return null;
			// Only the direct children of the configured group are searched, and a GUID that
			// appears twice makes SingleOrDefault throw.
			var category = solvonorCategoryList.SingleOrDefault(cg => (String.IsNullOrWhiteSpace(cg.GuidString) ? Guid.Empty : new Guid(cg.GuidString)).Equals(categoryGuid));
			return category;
		}
	}
}
