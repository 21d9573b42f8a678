// Stand-in for the game's web server: the program, run with `--urls http://127.0.0.1:PORT`.
namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServerApp.Build(args).Run();
        }
    }
}
