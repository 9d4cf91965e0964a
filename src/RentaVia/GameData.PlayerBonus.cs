/*
 * Declares PlayerBonus's empty public constructor, used by Create when reading a bonus into no
 * existing instance. The attribute still applies across the region line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RentaVia
{
    #region [-Player Bonus-]
    public partial class GameData
    {
        [Serializable]
        #region [-PlayerBonus-]
        public partial class PlayerBonus
        {
            #region [-Constructor-]
            public PlayerBonus()
            {
            }
            #endregion
        };
        #endregion
    }
    #endregion
}
