/*
 * Declares GameOptions' empty public constructor, used by Create when reading options into no
 * existing instance. The attribute still applies across the region line.
 */
using UnityEngine;
using System;

namespace RentaVia
{
    #region [-Game Options-]
    public partial class GameData
    {
        [Serializable]
        #region [-GameOptions-]
        public partial class GameOptions
        {
            #region [-Constructor-]
            public GameOptions()
            {
            }
            #endregion
        };
        #endregion
    }
    #endregion
}
