/*
 * Serializable master-data records: NPC_NumberInfoMstd wraps an array of NPC_NumberInfo, each
 * holding three byte arrays and an array of string parameters.
 */
using System.Collections.Generic;	// List.
using System;						// Seriziable.
using UnityEngine;

namespace SelroZa
{
	//-----------------------------------------------------------------.
	[Serializable]
	public class NPC_NumberInfoMstd : MstdBase
	{
		public NPC_NumberInfo[] data;
	}
	
	[Serializable]	
	public class NPC_NumberInfo : InfoBase
	{
        public byte[] priority_list;
        public byte[] change_column;
        public byte[] type;
		public string[] param;
	}
}
