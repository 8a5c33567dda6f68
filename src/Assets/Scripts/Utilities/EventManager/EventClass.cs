/*
 * Stores one event's dialogues in the order they are added. Both list getters return the same
 * underlying list, so changes made through either show up in the event.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Utilities.EventManager
{
	/// <summary>
	/// Holds the list of dialogues of one event.
	/// </summary>
	public class EventClass
	{
		private List<DialogueClass> DialogueList = new List<DialogueClass>();

		public void CreateEvent()
		{
			// Swaps in a new empty list; lists returned earlier keep the old dialogues.
			DialogueList = new List<DialogueClass>();
		}

		public List<DialogueClass> getListDialogues()
		{
			return DialogueList;
		}

		public int Count()
		{
			return DialogueList.Count;
		}

		public void AddDialogue(DialogueClass aDialogue)
		{
			DialogueList.Add(aDialogue);
		}

		public List<DialogueClass> listDialoguesInEvent()
		{
			return DialogueList;
		}

		public DialogueClass GetDialogue(int aIndex)
		{
			return DialogueList[aIndex];
		}
	}
}
