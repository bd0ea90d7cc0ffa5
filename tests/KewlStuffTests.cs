/*
 * Unit tests for the file-pattern regex and the one-shot handler queue.
 */
using System;
using KewlStuff.Events;
using KewlStuff.Misc;
using Xunit;

namespace MovieBuddy.Tests
{
    public class KewlStuffTests
    {
        [Fact]
        public void FilePatternMatchesTheWholeNameIgnoringCase()
        {
            var regex = FindFilesPatternToRegex.Convert("*.mkv");
            Assert.Matches(regex, "The Matrix.MKV");
            // The anchors reject a name that only contains the pattern before another extension.
            Assert.DoesNotMatch(regex, "matrix.mkv.txt");
            // The dot is escaped, so it must be a literal dot.
            Assert.DoesNotMatch(regex, "matrixmkv");
            Assert.Matches(FindFilesPatternToRegex.Convert("a?.avi"), "a1.avi");
        }

        [Fact]
        public void OneShotHandlersRunOnTheNextChangeOnly()
        {
            var queue = new OneShotHandlerQueue<EventArgs>();
            var runs = 0;
            queue.Add((s, e) => runs++);
            queue.Handle(this, EventArgs.Empty);
            queue.Handle(this, EventArgs.Empty);
            // The second Handle finds the queue empty, because the first one cleared it.
            Assert.Equal(1, runs);
        }
    }
}
