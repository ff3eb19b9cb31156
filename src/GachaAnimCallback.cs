/*
 * Relays calls, such as animation events, to the assigned UIGachaResultPanel and to SoundManager;
 * panel must be assigned before PlayVoice, PlayGettedVoice or OnDoorOpen run.
 */
using UnityEngine;

public class GachaAnimCallback : MonoBehaviour 
{
    public UIGachaResultPanel panel;

	public void OnRremiumRareDone()
	{
	}

	public void PlaySE(string audioName)
	{
		SoundManager.Instance.PlaySE(audioName);
	}

    public void PlayVoice(int conditionId)
    {
        panel.PlayVoiceByCondition(conditionId);
    }

    public void PlayGettedVoice()
    {
        panel.PlayCurrentVoiceModel();
    }

    public void OnDoorOpen()
    {
        panel.OnDoorOpen();
    }
}
