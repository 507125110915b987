// The phone host's command handling, driven in-process against the fake app.
using System;
using System.IO;
using AndroidHost;
using Xunit;

namespace SelfServiceMonitor.Tests.Host
{
    [CollectionDefinition("Phone", DisableParallelization = true)]
    public class PhoneCollection
    {
    }

    [Collection("Phone")]
    public class PhoneTests : IDisposable
    {
        readonly Phone _phone = new Phone(typeof(FakeActivity), Path.Combine(Path.GetTempPath(), "phone-tests-" + Guid.NewGuid()));

        public void Dispose() => _phone.Dispose();

        [Fact]
        public void Screen_shows_list_items_typing_sets_text_and_tap_runs_the_command()
        {
            var screen = _phone.Start();
            Assert.Contains("== Fruits (ContentPage) ==", screen);
            Assert.Contains("- Apple", screen);

            Assert.Contains("{ Name: Pear }", _phone.Execute("type Name Pear"));
            Assert.Contains("- Pear", _phone.Execute("tap Add"));
        }

        [Fact]
        public void Alert_is_shown_and_answered_and_back_pops_the_page()
        {
            _phone.Start();
            var alert = _phone.Execute("tap Clear");
            Assert.Contains("== Dialog: Clear ==", alert);
            Assert.Contains("[ No ]\n[ Yes ]", alert);
            Assert.Contains("kept", _phone.Execute("back"));

            Assert.Contains("Fresh fruit", _phone.Execute("tap Details"));
            Assert.Contains("== Fruits", _phone.Execute("back"));
            Assert.StartsWith("! nothing to tap: Pears", _phone.Execute("tap Pears"));
        }

        [Fact]
        public void Scan_reaches_the_receiver_registered_while_resumed()
        {
            _phone.Start();
            Assert.Contains("scanned 4711", _phone.Execute("scan 4711"));

            _phone.Execute("screen-off");
            Assert.Contains("not delivered", _phone.Execute("push {\"title\":\"t\"}"));
        }
    }
}
