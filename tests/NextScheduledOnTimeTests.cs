using System;
using AlraRel;
using Xunit;

namespace Tests
{
    public class NextScheduledOnTimeTests
    {
        [Fact]
        public void UnreachableDatabase_GivesTheErrorTime()
        {
            // No server answers at this connection string and the timeout is one second, so the
            // call returns its fixed error time.
            var next = new alraRel().GetNextScheduledOnTime(1, new DateTime(2024, 3, 4, 8, 0, 0), 60,
                "Data Source=127.0.0.1,1;Initial Catalog=DradaDor;User ID=u;Password=p;Connect Timeout=1");

            Assert.Equal(new DateTime(1974, 2, 7), next);
        }
    }
}
