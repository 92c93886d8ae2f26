/*
 * Plays background music through the XNA MediaPlayer. It either loops one song set by SetSong or,
 * when cycling is on, plays a shuffled playlist that moves on whenever a song ends.
 * GenerateSongList fills m_OnDeckSongs, and m_OnDeckCounter indexes the entry now playing. Both
 * Update and the ActiveSongChanged handler advance that index and rebuild the list once it runs
 * out. Update is meant to run every frame: it stores the frame's GameTime, which the handler reads
 * to space out its reactions, and it stops playback when the game loses control of the media
 * player and resumes the song when control returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;



namespace Crazy_Particles
{
    public class CSoundSystem
    {
        /// <summary>
        /// Applied to MediaPlayer right before every Play call, so each song starts at this level.
        /// </summary>
        private const float MUSICVOLUME = 0.24f;

        public Song m_CurrentSong;
        private List<Song> m_OnDeckSongs;
        private ContentManager m_Content;
        /// <summary>
        /// Index into m_OnDeckSongs of the song now playing; -1 until a list has been built,
        /// because GenerateSongList resets it to 0.
        /// </summary>
        private int m_OnDeckCounter;
        public bool m_CycleRandom;
        

        /// <summary>
        /// Game time in milliseconds when the ActiveSongChanged handler last acted; 0 when no
        /// GameTime was available.
        /// </summary>
        private float SoundChangeDelaySTART;
        private float SoundChangeDelayTHISFRAME; 


        /// <summary>
        /// Gate for the ActiveSongChanged handler: true lets the next event act, and it is set back
        /// to true only once more than 30 ms of game time have passed.
        /// </summary>
        private bool FirstHitSongChanged;

        public  GameTime m_GameTime;

        /// <summary>
        /// Set while another app holds the media player, so Update knows to resume the current song
        /// once control comes back.
        /// </summary>
        private bool GameLostControl;

        public CSoundSystem(ContentManager Content, bool CycleRandom, GameTime gameTime)
        {
            CreateSystem(Content, CycleRandom, gameTime);
        }

        public CSoundSystem(ContentManager Content, bool CycleRandom)
        {
            CreateSystem(Content, CycleRandom, null);
        }



        private void CreateSystem(ContentManager Content, bool CycleRandom, GameTime gameTime)
        {
            GameLostControl = false;
            // This volume applies to all SoundEffect playback, not only to this class's music.
            SoundEffect.MasterVolume = .6f;
            m_GameTime = gameTime;

            MediaPlayer.Stop();
            SoundChangeDelaySTART = 0;
            FirstHitSongChanged = true;
            m_Content = Content;
            m_OnDeckSongs = new List<Song>();
            m_OnDeckCounter = -1;
            m_CycleRandom = CycleRandom;
            if (m_CycleRandom)
            {
                GenerateSongList();
                // The handler subscribed here is what moves on to the next song outside of Update.
                MediaPlayer.ActiveSongChanged +=new EventHandler<EventArgs>(MediaPlayer_ActiveSongChanged);

                FrameworkDispatcher.Update();
            }
        }

        /// <summary>
        /// The handler is gated by FirstHitSongChanged, so repeated events only re-arm it when the
        /// game time has moved on by more than 30 ms since it last acted. It starts a new song only
        /// if the player has stopped.
        /// </summary>
        void MediaPlayer_ActiveSongChanged(object sender, EventArgs e)
        {
            if (m_CycleRandom)
            {
                if (m_GameTime == null)
                    SoundChangeDelaySTART = 0;
                if (FirstHitSongChanged)
                {
                    if (m_GameTime != null)
                        SoundChangeDelaySTART = (float)m_GameTime.TotalGameTime.TotalMilliseconds;
                    FirstHitSongChanged = false; 

                    bool regenList = false;

                    
                    // Only a stopped player gets a new song; if the event arrives while something
                    // is still playing, the gate is already closed and nothing more happens.
                    if (MediaPlayer.State == MediaState.Stopped)
                    {
                        regenList = true;
                        m_OnDeckCounter++;
                        // Example: in the nine-entry list, counter 8 plays the last song; the next
                        // advance makes it 9, which equals Count, so a fresh shuffle is built and
                        // playback restarts at index 0.
                        if (m_OnDeckCounter >= m_OnDeckSongs.Count)
                        {
                            if (regenList)
                            {
                                GenerateSongList();
                            }
                            m_OnDeckCounter = 0;
                        }
                        m_CurrentSong = m_OnDeckSongs[m_OnDeckCounter];
                        // Errors from Play are swallowed, leaving m_CurrentSong set to the song
                        // that failed to start.
                        try
                        {
                            MediaPlayer.Volume = MUSICVOLUME;
                            MediaPlayer.Play(m_CurrentSong);
                        }
                        catch
                        { }
                    }
                }
                else
                {
                    // With no GameTime both values are 0, so the difference never exceeds 30 and
                    // the gate stays closed until Update has stored a GameTime.
                    SoundChangeDelayTHISFRAME = m_GameTime == null ? 0 : (float)m_GameTime.TotalGameTime.TotalMilliseconds;
                    if (SoundChangeDelayTHISFRAME - SoundChangeDelaySTART > 30)
                    {
                        FirstHitSongChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the playlist from eight songs, shuffles them, then appends ballsNwalls08, so that
        /// song always comes last and the list holds nine entries.
        /// </summary>
        public void GenerateSongList()
        {
            m_OnDeckCounter = 0;
            Random rand = new Random();
            m_OnDeckSongs = new List<Song>();

            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls01"));
            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls02"));
            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls03"));
            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls04"));
            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls05"));
            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls06"));
            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls07"));
            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls09"));


            //SORT EM!
            int ListLength = m_OnDeckSongs.Count;
            List<Song> SortedSongs = new List<Song>();
            for (int i = 0; i < ListLength; i++)
            {
                // Each pass picks uniformly among the songs still left in m_OnDeckSongs, so the
                // loop drains it completely and every order is equally likely.
                int RandX = rand.Next(m_OnDeckSongs.Count);
                Song song = m_OnDeckSongs[RandX];
                m_OnDeckSongs.Remove(song);
                SortedSongs.Add(song);
            }

            m_OnDeckSongs = SortedSongs;
            m_OnDeckSongs.Add(m_Content.Load<Song>("Sounds/ballsNwalls08"));
            
        }

        /// <summary>
        /// Plays one song on repeat; it leaves the playlist and m_CycleRandom unchanged.
        /// </summary>
        public void SetSong(Song NewSong)
        {
            m_CurrentSong = NewSong;
            try
            {
                MediaPlayer.Volume = MUSICVOLUME;
                MediaPlayer.Play(m_CurrentSong);
                MediaPlayer.IsRepeating = true;
            }
            catch
            { }
        }

        /// <summary>
        /// When another app takes the media player, playback stops and the loss is remembered. Once
        /// control returns and the player is stopped, the current song, if any, restarts and the
        /// rest of this frame's work is skipped.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Checked first so that, while another app holds the player, playback is stopped every
            // frame until the game gets it back.
            if (!MediaPlayer.GameHasControl)
            {
                GameLostControl = true;
                MediaPlayer.Stop();
            }
            else if (MediaPlayer.State == MediaState.Stopped && MediaPlayer.GameHasControl)
            {
                if (GameLostControl)
                {
                    GameLostControl = false;
                    if (m_CurrentSong != null)
                        MediaPlayer.Play(m_CurrentSong);
                    // Returning here skips storing gameTime and the playlist logic for this frame;
                    // they run again on the next call.
                    return;
                }
            }

            

            m_GameTime = gameTime;
            bool regenList = true;
            if (m_CycleRandom)
            {
                if (m_CurrentSong == null)
                {
                    if (m_OnDeckSongs == null || (m_OnDeckSongs.Count == 0))
                    {
                        GenerateSongList();
                    }
                    // After GenerateSongList has run, m_OnDeckCounter is 0, so this entry and the
                    // counter agree.
                    m_CurrentSong = m_OnDeckSongs[0];


                        try
                        {
                            MediaPlayer.Volume = MUSICVOLUME;
                            MediaPlayer.Play(m_CurrentSong);
                            MediaPlayer.IsRepeating = false;
                        }
                        catch
                        { }
                    
                    
                    
                }
                // A song counts as finished once the player has stopped at its end.
                if (MediaPlayer.State == MediaState.Stopped && MediaPlayer.PlayPosition.TotalSeconds >= m_CurrentSong.Duration.TotalSeconds) //has hit length of song already
                {
                    //CHANGE TO NEXT SONG AND HAVE ITEMS PLAY

                    m_OnDeckCounter++;
                    if (m_OnDeckCounter>=m_OnDeckSongs.Count)     //all songs played..swap emi
                    {
                        // regenList is set to true above and never changed, so the list is always
                        // rebuilt when it runs out.
                        if (regenList)
                        {
                            GenerateSongList();
                        }
                        m_OnDeckCounter = 0;
                    }
                    m_CurrentSong = m_OnDeckSongs[m_OnDeckCounter];
                    try
                    {
                        MediaPlayer.Volume = MUSICVOLUME;
                        MediaPlayer.Play(m_CurrentSong);
                    }
                    catch
                    { }
                }
                
            }
            
        }


    }
}
