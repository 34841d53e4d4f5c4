namespace HackTris
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Dispose at the end of the using block frees the graphics device and content.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
