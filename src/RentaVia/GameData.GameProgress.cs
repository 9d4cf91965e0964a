/*
 * Declares GameProgress's empty public constructor, through which the serializer's Create helper
 * builds progress when reading into no existing instance.
 */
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
        public partial class GameProgress
        {
            #region [-Constructor-]
            public GameProgress()
            {
            }
            #endregion
        };
        #endregion
    };
    #endregion
}
