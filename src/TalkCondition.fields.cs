/*
 * Holds TalkCondition's state: a two-animal predicate delegate type, two packed uint flag arrays,
 * the speaker and listener pair.
 */
using UnityEngine;

	public partial class TalkCondition
	{
		private delegate bool funcDelegate( AnimalData spk , AnimalData lsn );
		// 条件の結果の覚え（一語に bitFlag 個）
		private const int bitFlag = 32;
		private uint[] flagCall;
		private uint[] flagResult;
		private AnimalData speaker;
		private AnimalData listener;
		partial void SetPartsDelegateFuncMethod();
		partial void SetPartsDelegateFuncBlock();
	}
