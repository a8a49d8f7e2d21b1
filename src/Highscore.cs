using System;

namespace RocketXNA
{
    /// <summary>
    /// One entry of the high-score table (saved with XmlSerializer by HighscoreComponent)
    /// </summary>
    public class Highscore
    {
        //the gamer tag of the player who made the score
        public string Gamer;
        public int Score;
        //when the score was made
        public DateTime When;
        public string Message;

        //XmlSerializer needs a public parameterless constructor
        public Highscore()
        {
        }
    }
}
