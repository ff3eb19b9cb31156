using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Custom.Replace;

/// <summary>
/// InputField拡張機能
/// </summary>
public static class TALRORAExtensionInputField
{
	/// <summary>
	/// 入力された文字を半角に置き換えます。
	/// </summary>
	/// <param name="self"></param>
	public static void OnCustomEndEdit(this InputField self)
	{
		self.onEndEdit.AddListener((string str) => 
		{
			self.text = self.text.ToHalf();
		});
	}
}
