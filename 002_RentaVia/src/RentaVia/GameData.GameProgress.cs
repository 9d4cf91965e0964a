using UnityEngine;
using System;
using System.Collections.Generic;

namespace RentaVia
{
    #region [-Game Progress-]
    public partial class GameData
    {
        #region [-GameProgress-]
        [Serializable]
        public class GameProgress
        {
            #region [-Constructor-]
            public GameProgress()
            {
            }
            #endregion


            #region [-Data-]
            /// <summary>
            /// Saved as one entry per key. An empty map is not saved and loads back as null.
            /// </summary>
            public Dictionary<string, GameLevel> Levels;
            public GameLevel PreviousLevel;
            public GameLevel CurrentLevel;
            #endregion
        };
        #endregion
    };
    #endregion
}
