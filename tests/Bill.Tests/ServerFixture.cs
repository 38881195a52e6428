// Test fixture: runs the server stand-in (stubs/BillServer) in the test process, as the app's MOCK_LOCAL back end.
using System;
using BillServer;
using Xunit;

namespace Bill.Tests
{
    /// <summary>
    /// One server for the whole run on http://localhost:5000 (and 7019, terminal mode's port).
    /// A test class joins the "BillServer" collection and calls <see cref="Fresh"/> in its
    /// constructor, so each test starts from the seeded state.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string BaseUrl = "http://localhost:5000/";

        public Server Server { get; } = Server.Start("http://localhost:5000", "http://localhost:7019");

        /// <summary>The server's state, for assertions.</summary>
        public Store Store => Server.Store;

        public ServerFixture Fresh()
        {
            Server.Reset();
            return this;
        }

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("BillServer")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
