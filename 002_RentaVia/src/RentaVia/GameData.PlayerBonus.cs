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
        public class PlayerBonus
        {
            #region [-Constructor-]
            public PlayerBonus()
            {
            }
            #endregion

            #region [-Data-]
            /// <summary>
            /// Zero values are not saved and load back as zero. Powers entries are saved even when
            /// their level is zero.
            /// </summary>
            public Int32 Points;                                ///< Points earned by the player, to be converted in bonus.
            public Int32 Running;                               ///< Level's amount the players has running.
            public Int32 Rolling;                               ///< Level's amount the players has rolling.
            public Int32 Jumping;                               ///< Level's amount the players has jumping.
            public Int32 Bullet;                                ///< Level's amount the players has bullet.
            public Int32 Quickness;                             ///< Level's amount the players has quickness.
            public Int32 Shield;                                ///< Level's amount the players has shield.

            /// <summary>
            /// A key that appears twice in a loaded save makes loading throw.
            /// </summary>
            public Dictionary<string, Int32> Powers;            ///< A list of power ups and their level.
            #endregion
        };
        #endregion
    }
    #endregion
}
