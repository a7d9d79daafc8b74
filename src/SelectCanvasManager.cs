using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

/// <summary>
/// The status screen shown after naming (the root object "SelectCanvas"). Five slots, each a
/// status and a value drawn from the name's hash; the player may change a slot's status before
/// the life begins.
/// </summary>
public class SelectCanvasManager : MonoBehaviour
{
	public Text[] statusNameTexts;
	public Text[] statusValueTexts;

	private string[] slotKeys = new string[5];
	private int[] slotValues = new int[5];

	/// <summary>
	/// Fills the five slots from CurrentState.statusHash, so the same name gives the same offer.
	/// A special name puts its three statuses first.
	/// </summary>
	public void InitializeCanvasManager ()
	{
		slotKeys = new string[5];
		for (int i = 0; i < 5; i++) {
			string key;
			if (CurrentState.specialName && i < 3) {
				key = CurrentState.specialNameStatus [i];
			} else {
				key = FreeKey (SentenceManager.HashNumber (300 + i, SentenceManager.StatusKeys.Length), i);
			}
			slotKeys [i] = key;
			// 10 to 99
			slotValues [i] = 10 + SentenceManager.HashNumber (310 + i, 90);
			ShowSlot (i);
		}
	}

	/// <summary>
	/// The slot's button: its status becomes the next one, in the order of StatusKeys, that no other
	/// slot holds. The value stays.
	/// </summary>
	public void PushChangeStatusButton (int slot)
	{
		int index = System.Array.IndexOf (SentenceManager.StatusKeys, slotKeys [slot]);
		slotKeys [slot] = FreeKey (index + 1, slot);
		ShowSlot (slot);
	}

	/// <summary>
	/// Adds each slot's value to its status in CurrentState and keeps its display name in
	/// addStatus.
	/// </summary>
	public void PushAddStatusButton ()
	{
		for (int i = 0; i < 5; i++) {
			FieldInfo field = typeof (CurrentState).GetField (slotKeys [i]);
			field.SetValue (null, (int)field.GetValue (null) + slotValues [i]);
			CurrentState.addStatus [i] = SentenceManager.ConvertStatusText (slotKeys [i]);
		}
	}

	/// <summary>
	/// The first key from StatusKeys[start] on (wrapping round) that no slot other than this one
	/// holds.
	/// </summary>
	string FreeKey (int start, int slot)
	{
		string[] keys = SentenceManager.StatusKeys;
		for (int step = 0; step < keys.Length; step++) {
			string key = keys [(start + step) % keys.Length];
			bool taken = false;
			for (int i = 0; i < slotKeys.Length; i++) {
				if (i != slot && slotKeys [i] == key) {
					taken = true;
				}
			}
			if (!taken) {
				return key;
			}
		}
		return slotKeys [slot];
	}

	void ShowSlot (int slot)
	{
		statusNameTexts [slot].text = SentenceManager.ConvertStatusText (slotKeys [slot]);
		statusValueTexts [slot].text = "+" + slotValues [slot].ToString ();
	}
}
