/*
 * Plays sound effects through the AudioManager singleton and remembers the channel returned for
 * each effect id, so the StopSe variants can stop that channel by id with a fixed fade interval.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaySeObject : MonoBehaviour
{
	Dictionary<string, int> m_SeChannelTable = new Dictionary<string, int>();

	public void PlaySe(string seId)
	{
		int ch = calvonor.SingletonMono<AudioManager>.instance.PlaySe(seId);
		Debug.Log("----- PlaySeObject Play : id=" + seId + ", ch=" + ch);
		// A replay overwrites the stored channel, so only the latest play of an id can be stopped.
		if (m_SeChannelTable.ContainsKey(seId))
		{
			m_SeChannelTable[seId] = ch;
		}
		else
		{
			m_SeChannelTable.Add(seId, ch);
		}
	}

	public void StopSe(string seId, float fadeInterval)
	{
		int ch = -1;
		// An id that was never played leaves ch at -1, and nothing is stopped.
		if (m_SeChannelTable.TryGetValue(seId, out ch))
		{
			//AudioManageに聞く
			calvonor.SingletonMono<AudioManager>.instance.StopSe(ch, fadeInterval);
		}
		Debug.Log("----- PlaySeObject Stop : id=" + seId + ", ch=" + ch + ", fi=" + fadeInterval);
	}

	public void StopSe(string seId)
	{
		StopSe(seId, 0.0f);
	}
	public void StopSeFade(string seId)
	{
		StopSe(seId, 1.0f);
	}
	public void StopSeFade_5(string seId)//0.5秒でフェードする
	{
		StopSe(seId, 0.5f);
	}
	public void StopSeFade_4(string seId)//0.4秒でフェードする
	{
		StopSe(seId, 0.4f);
	}
	public void StopSeFade_3(string seId)//0.3秒でフェードする
	{
		StopSe(seId, 0.3f);
	}
}
