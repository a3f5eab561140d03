/*
 * Returns the gear categories that are not deleted for the line gear type, by passing that enum
 * value to the inherited GetAllNotDeleted overload.
 */
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Repository.Gear;
using MvvmCross;
using System.Diagnostics.CodeAnalysis;

namespace PelraRio.Common.Services.Data.Gear
{
	public class LineCategoryDataService: GearCategoryDataServiceBase
	{
		public ServiceResult<GearCategory[]> GetAllNotDeleted()
		{
			return GetAllNotDeleted(JalvoTro.Shared.Enums.GearType.Line);
		}
	}
}
