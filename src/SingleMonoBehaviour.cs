/*
 * Returns the T component on a shared GameObject named "Managers", finding or creating that object
 * and component on first use. The result is cached in a static field, one per closed type T.
 */
using UnityEngine;

public class SingleMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T ins;
	public static T Ins
	{
		get
		{
			if(ins == null)
			{
				var managerObj = GameObject.Find("Managers");
				// Only an object created here is marked to survive scene loads; an object found in
				// the scene is used as it is.
				if(managerObj == null)
				{
					//生成
					var obj = new GameObject();
					var component = obj.AddComponent<T>();
					obj.name = "Managers";

					//不破壊オブジェクトに登録
					DontDestroyOnLoad (obj);
					//オンにする
					obj.SetActive(true);

					ins = component;
				}
				else
				{
					if(managerObj.GetComponent<T>() == null)
					{
						managerObj.AddComponent<T>();
					}
					
					ins = managerObj.GetComponent<T>();
				}
			}
			
			return ins;
		}
	}

	protected bool isInited;
}
