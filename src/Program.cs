namespace RocketXNA
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (RocketXNA game = new RocketXNA())
            {
                game.Run();
            }
        }
    }
}
