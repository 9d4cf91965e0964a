/*
 * Declares GameLevel's empty public constructor, through which the serializer's Create helper
 * builds a level when reading into no existing instance.
 */
using UnityEngine;
using System;

namespace RentaVia
{
    #region [-Game Data-]
    public partial class GameData
    {
        #region [-GameLevel-]
        [Serializable]
        public partial class GameLevel
        {
            #region [-Constructor-]
            public GameLevel()
            {
            }
            #endregion
        };
        #endregion
    }
    #endregion
}
