namespace Assets.Scripts.Utilities.EventManager
{
	/// <summary>
	/// Holds one dialogue of an event: who says it, on which side, in which state and the text.
	/// </summary>
	public class DialogueClass
	{
		/// <summary>
		/// Every field is kept as the raw XML text; side is expected to be "1" for left or "2" for
		/// right.
		/// </summary>
		public string who;
		public string side;
		public string state;
		public string text;

		public DialogueClass(string aWho, string aSide, string aState, string aText)
		{
			who = aWho;
			side = aSide;
			state = aState;
			text = aText;
		}

		public override string ToString()
		{
			// The state is labelled "Event" in this output.
			return " Who : " + who + " Side : " + side + "\n Event : " + state + "\n Text : " + text + "\n\n";
		}
	}
}
