/*
 * List of resource groups with a filter that builds a new list of the groups whose type equals the
 * given one. The source list is left unchanged and may yield an empty result.
 */
using System;
using System.Collections.Generic;

namespace Rentara.Domain
{
	[Serializable]
	public class NBResourceGroupList: List<NBResourceGroup>
	{
		public NBResourceGroupList FilterByGroupType(NBResourceGroupType groupType) {
			NBResourceGroupList result = new NBResourceGroupList();
			foreach (NBResourceGroup group in this) {
				if (group.GroupType == groupType) {
					result.Add(group);
				}
			}
			return result;
		}
	}
}
