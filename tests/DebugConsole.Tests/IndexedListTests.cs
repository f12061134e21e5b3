using System;
using System.Threading.Tasks;
using Meldanix.Diagnostics.DebugConsole.Utility;
using Xunit;

namespace DebugConsole.Tests
{
    public class IndexedListTests
    {
        private static readonly DateTimeOffset T0 = new DateTimeOffset(2026, 12, 13, 10, 0, 0, TimeSpan.Zero);

        [Fact]
        public void SequenceNumberIsPlaceInTimestampOrderWithTiesById()
        {
            IndexedList list = new IndexedList();
            list.Add(T0.AddSeconds(2), 1);
            list.Add(T0, 3);
            list.Add(T0.AddSeconds(1), 2);
            list.Add(T0, 4);
            // Same instant in another offset: ordered with T0, by id.
            list.Add(T0.ToOffset(TimeSpan.FromHours(2)), 0);

            Assert.Equal(1, list.SequenceNumber(T0, 0));
            Assert.Equal(2, list.SequenceNumber(T0, 3));
            Assert.Equal(3, list.SequenceNumber(T0, 4));
            Assert.Equal(4, list.SequenceNumber(T0.AddSeconds(1), 2));
            Assert.Equal(5, list.SequenceNumber(T0.AddSeconds(2), 1));
        }

        [Fact]
        public async Task AddsFromAnotherThreadWhileReading()
        {
            IndexedList list = new IndexedList();
            Task writer = Task.Run(() =>
            {
                for (int id = 2000; id > 0; id--)
                {
                    list.Add(T0.AddMilliseconds(id), id);
                }
            });
            while (!writer.IsCompleted)
            {
                list.SequenceNumber(T0, 1);
            }
            await writer;

            Assert.Equal(1000, list.SequenceNumber(T0.AddMilliseconds(1000), 1000));
        }
    }
}
