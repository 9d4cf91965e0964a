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

            #region [-Data-]
            /// <summary>
            /// Entries whose value is zero are still saved. A null or empty map is not.
            /// </summary>
            public Dictionary<string, int> Stats;                           ///< A dictionary of global stats.
            public Dictionary<string, int> TempStats;                       ///< A dictionary of stats.
            #endregion
        };
        #endregion
    };
    #endregion
}
