/*
 * Runs CSoundSystem against MediaPlayer in real time. One test steps Update every 16 ms until ten
 * songs have started or a minute has passed. The other checks that song changes made before a
 * system's first Update do not decide which song it starts on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Crazy_Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static Driver;

public class SoundTests
{
    [Fact]
    public void EachSongPlaysToItsEndThenTheNextOfAShuffledCycleEndingWith08()
    {
        using (Game1 game = Start())
        {
            CSoundSystem sound = game.m_SoundSystem;
            List<Song> firstList = Get<List<Song>>(sound, "m_OnDeckSongs");
            List<Song> played = new List<Song> { sound.m_CurrentSong };
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan started = TimeSpan.Zero;
            // A song change counts only once the previous song has run at least its Duration, less
            // 100 ms of slack, on the wall clock.
            for (int frame = 0; played.Count < 10 && clock.Elapsed < TimeSpan.FromSeconds(60); frame++)
            {
                Thread.Sleep(16);
                sound.Update(new GameTime(TimeSpan.FromMilliseconds(frame * 16), TimeSpan.FromMilliseconds(16)));
                if (sound.m_CurrentSong != played[played.Count - 1])
                {
                    Assert.True(clock.Elapsed - started >= played[played.Count - 1].Duration - TimeSpan.FromMilliseconds(100));
                    played.Add(sound.m_CurrentSong);
                    started = clock.Elapsed;
                }
            }
            Assert.Equal(10, played.Count);
            // Nine distinct songs ending with ballsNwalls08, then a new on-deck list whose first
            // song plays tenth.
            Assert.Equal(9, played.Take(9).Distinct().Count());
            Assert.Equal("ballsNwalls08", played[8].Name);
            Assert.NotSame(firstList, Get<List<Song>>(sound, "m_OnDeckSongs"));
            Assert.Same(Get<List<Song>>(sound, "m_OnDeckSongs")[0], played[9]);
        }
    }

    [Fact]
    public void ASongChangeBeforeTheFirstUpdateLeavesTheFirstSongToUpdate()
    {
        using (Game1 game = Start())
        {
            CSoundSystem sound = new CSoundSystem(game.Content, true);
            List<Song> songs = Get<List<Song>>(sound, "m_OnDeckSongs");
            // Two changes before any game time is known.
            MediaPlayer.Play(songs.First(song => song != game.m_SoundSystem.m_CurrentSong));
            MediaPlayer.Play(songs.First(song => song != MediaPlayer.Queue.ActiveSong));
            MediaPlayer.Stop();
            // Its first Update still settles on the first on-deck song and leaves the player
            // playing.
            sound.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)));
            Assert.Same(songs[0], sound.m_CurrentSong);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }
    }
}
