/*
 * Wraps a list of water data sites; the constructor keeps the given list itself, not a copy.
 */
using System.Collections.Generic;

namespace PelraRio.OldModels
{
	public class ClientWaterDataSearchModelResult
	{
		public List<ClientWaterDataSearchModel> USGSSites { get; set; }

		public ClientWaterDataSearchModelResult(List<ClientWaterDataSearchModel> inputList)
		{
			USGSSites = inputList;
		}
	}
}
