// Stand-in for Windows Media Player's interop (WMPLib), which these machines lack.
// Only the members the program calls: it reports what it would play on the console.
using System;

namespace WMPLib
{
    public interface WindowsMediaPlayer
    {
        string URL { get; set; }
        IWMPControls controls { get; }
    }

    public interface IWMPControls
    {
        void play();
    }

    public class WindowsMediaPlayerClass : WindowsMediaPlayer
    {
        public string URL { get; set; }
        public IWMPControls controls => new Controls(this);

        private class Controls : IWMPControls
        {
            private readonly WindowsMediaPlayerClass player;

            public Controls(WindowsMediaPlayerClass player)
            {
                this.player = player;
            }

            public void play()
            {
                Console.WriteLine("WMPLib: play " + player.URL);
            }
        }
    }
}
