/*
 * Serializable payload that carries only a new player name.
 */
using UnityEngine;

namespace Api
{
	[System.Serializable]
	public class PlayerChangeNameData
	{
		public string name;
	}
}
