/*
 * Wraps one XNA Song. Load must run before Play, which sets the global MediaPlayer's looping and
 * volume and then starts the song; Stop halts whatever MediaPlayer is playing.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace HackTris.EngineLib
{
    public class Music
    {
        Song song;

        public void Load(ContentManager c, string name)
        {
            song = c.Load<Song>(name);
        }

        public void Play(bool loop, float volume)
        {
            MediaPlayer.IsRepeating = loop;
            MediaPlayer.Volume = volume;
            MediaPlayer.Play(song);
        }

        public void Stop()
        {
            MediaPlayer.Stop();
        }
    }
}
