using UnityEngine;
using System;

namespace RentaVia
{
    #region [-Game Data-]
    public partial class GameData
    {
        #region [-GameLevel-]
        [Serializable]
        public class GameLevel
        {
            #region [-Constructor-]
            public GameLevel()
            {
            }
            #endregion

			#region [-Data-]
			/// <summary>
			/// Field numbers 1 to 7 in the serializer follow this declaration order.
			/// </summary>
			public string Name;
			public Int32 Score;
			public Int32 Stars;
			public bool Locked;
			public Int32 TimePlayed;
			public Int32 Difficulty;
			public bool Hardcore;
			#endregion
        };
        #endregion
    }
    #endregion
}
