using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace RocketXNA
{
    public delegate void HighscoresChanged(HighscoreComponent sender, Highscore highestScore);
    public enum StorageDeviceSelectorEventResponse
    {
        None,   // Take no action.
        Prompt, // Show the storage device selector with the message.
        Force,  // Force the selector to appear.
    }

}
