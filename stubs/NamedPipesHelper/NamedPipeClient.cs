// Stand-in for the maker's NamedPipesHelper library, which no registry serves: the client end of
// the pipe on which a running ScanWin scan listens for a request to stop.
using System.IO;
using System.IO.Pipes;

namespace NamedPipesHelper
{
    public class NamedPipeClient
    {
        /// <summary>
        /// The line the scanner takes as a request to stop before its next device.
        /// </summary>
        public const string QuitRequest = "QUIT";

        private const int ConnectTimeoutMilliseconds = 2000;

        private readonly string _pipeName;

        public NamedPipeClient(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>
        /// Throws TimeoutException when no server listens on the pipe.
        /// </summary>
        public void RequestServerQuit()
        {
            using (var pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out))
            {
                pipe.Connect(ConnectTimeoutMilliseconds);
                using (var writer = new StreamWriter(pipe))
                    writer.WriteLine(QuitRequest);
            }
        }
    }
}
