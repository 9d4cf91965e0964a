/*
 * Declares GameStatistics' empty public constructor, through which the serializer's Create helper
 * builds statistics when reading into no existing instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RentaVia
{
    #region [-Game Statistics-]
    public partial class GameData
    {
        #region [-GameStatistics-]
        [Serializable]
        public partial class GameStatistics
        {
            #region [-Constructor-]
            public GameStatistics()
            {
            }
            #endregion
        };
        #endregion
    };
    #endregion
}
