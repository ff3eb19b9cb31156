/*
 * Progress bar whose Percent only accepts values from 0 to 100 that are not below the current one,
 * and updates the slider and label together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDownLoading : MonoBehaviour {
	
	[SerializeField] Slider DownLoadSlider;
	[SerializeField] Text PercentText;

	int _percent;
	public int Percent 
	{
		get{ return _percent; }
		set{
            // A lower value is dropped, so progress never moves backward: after 60, setting 40
            // leaves 60.
            if (_percent > value || value < 0 || value > 100)
                return;
			_percent = value;
			DownLoadSlider.value = _percent / 100f;
			PercentText.text = string.Format("Downloading...　{0}%",_percent.ToString());
		}
	}
}
