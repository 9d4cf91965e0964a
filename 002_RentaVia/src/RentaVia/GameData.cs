using UnityEngine;
using System;

namespace RentaVia
{
    [Serializable]
    public partial class GameData
    {
        #region [-Data-]
        public string Name;
        /// <summary>
        /// Set at construction in UTC. The serializer writes it on every save.
        /// </summary>
        public DateTime Date = DateTime.UtcNow;
        /// <summary>
        /// Null parts are left out of saved data and stay null after loading.
        /// </summary>
        public GameProgress Progress = null;                ///< Contains progress information about a game.
        public PlayerBonus Bonus = null;                    ///< Contains player's bonus information.
        public GameStatistics Statistics = null;            ///< Contains game's statistics information.
        public GameOptions Options = null;
        #endregion

        #region [-Constructor-]
        public GameData()
        {
        }
        #endregion
    };
}
