/*
 * Holds a player name, best score, and music and effects volumes together.
 */
namespace HackTris {
    public struct SaveGameData
    {
        public string PlayerName;
        public int scoreRecord;
        public float volume;
        public float sfx;
    }
}
