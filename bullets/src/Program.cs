namespace bullets
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main(string[] args)
        {
            // The using block disposes the game and its graphics resources when Run returns.
            using (Game1 game = new Game1(args))
            {
                game.Run();
            }
        }
    }
}
