using UnityEngine;

	public partial class TalkCondition
	{
		private delegate bool funcDelegate( AnimalData spk , AnimalData lsn );
		/// <summary>
		/// Partial hooks; if no other part implements them, the calls are removed at compile time.
		/// </summary>
		partial void SetPartsDelegateFuncMethod();
		partial void SetPartsDelegateFuncBlock();
	}
