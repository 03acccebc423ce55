// Stand-in for the Unity engine: randomness, frame time, the log and the player's application.
namespace UnityEngine {
    public static class Random {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// A whole number from min up to max, max left out.
        /// </summary>
        public static int Range(int min, int max) {
            return random.Next(min, max);
        }
    }

    public static class Time {
        /// <summary>
        /// Seconds the current frame lasts; the host sets it before each frame's Update calls.
        /// </summary>
        public static float deltaTime;
    }

    public static class Debug {
        /// <summary>
        /// One line on standard output.
        /// </summary>
        public static void Log(object message) {
            System.Console.WriteLine(message);
        }
    }

    public static class Application {
        /// <summary>
        /// Ends the player.
        /// </summary>
        public static void Quit() {
            System.Environment.Exit(0);
        }

        /// <summary>
        /// There is no browser here, so the address is printed.
        /// </summary>
        public static void OpenURL(string url) {
            System.Console.WriteLine("OpenURL: " + url);
        }
    }
}
