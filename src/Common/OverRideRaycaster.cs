using UnityEngine;
using UnityEngine.UI;

namespace Common{
	public class OverRideRaycaster : GraphicRaycaster
	{
		public int priority;
		//表示順を書き換える
		public override int sortOrderPriority { get { return priority; } }
	}
}
