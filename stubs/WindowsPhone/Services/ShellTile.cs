// Stands in for the Windows Phone platform: the app's tiles on the start screen. ActiveTiles holds the
// app's primary tile; Update keeps what it is given (the host reads it back from Data).
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public string BackTitle { get; set; }
        public Uri BackBackgroundImage { get; set; }
    }

    public sealed class ShellTile
    {
        static readonly List<ShellTile> tiles = new List<ShellTile> { new ShellTile() };

        ShellTile() { Data = new StandardTileData(); }

        /// <summary>The app's tiles, its primary tile first.</summary>
        public static IEnumerable<ShellTile> ActiveTiles { get { lock (tiles) return tiles.ToArray(); } }

        /// <summary>What the tile shows now (for the host): the values given to Update, each kept until replaced.</summary>
        public StandardTileData Data { get; private set; }

        public void Update(ShellTileData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            var d = Data;
            if (data.Title != null) d.Title = data.Title;
            var s = data as StandardTileData;
            if (s == null) return;
            if (s.BackgroundImage != null) d.BackgroundImage = s.BackgroundImage;
            if (s.BackTitle != null) d.BackTitle = s.BackTitle;
            if (s.BackBackgroundImage != null) d.BackBackgroundImage = s.BackBackgroundImage;
        }
    }
}
