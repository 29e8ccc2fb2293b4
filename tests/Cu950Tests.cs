/*
 * Drives the keyboard driver end to end over a real loopback socket on port 7001. Keyboard starts
 * the driver, connects as the keyboard, reads the three start-screen frames and turns the driver's
 * key and joystick events into blocking queues, which the tests read with a 3 s limit. Frames go
 * out wrapped in STX (0x02) and ETX (0x03), and frames coming back are read the same way. Start
 * and Stop are always called through OnOwnThread. Because every test binds the same fixed port,
 * each driver is stopped before its test ends, in Dispose or in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CALRIVEX.Lib.Cu950;
using CALRIVEX.Lib.pcComm64;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>The tests play the CU950 keyboard: a TCP client of the driver on 127.0.0.1:7001.</summary>
    public class Cu950Tests
    {
        private const int Port = 7001;

        private sealed class Keyboard : IDisposable
        {
            /// <summary>
            /// Each Keyboard starts its own driver, and Dispose stops and disposes it.
            /// </summary>
            public readonly Cu950Controller Driver = new Cu950Controller();
            /// <summary>
            /// Events land in queues so that a test can wait for them with a timeout instead of
            /// racing the driver's threads.
            /// </summary>
            public readonly BlockingCollection<Cu950KeyEventArgs> Keys = new BlockingCollection<Cu950KeyEventArgs>();
            public readonly BlockingCollection<Cu950JoystickEventArgs> Moves = new BlockingCollection<Cu950JoystickEventArgs>();
            private readonly TcpClient _client;
            private readonly NetworkStream _stream;

            public Keyboard(bool waitForMainDisplay)
            {
                Driver.KeyPressEX += (s, e) => Keys.Add(e);
                Driver.JoystickMove += (s, e) => Moves.Add(e);
                // Start must succeed before connecting, or there is no listener on the port.
                Assert.True(OnOwnThread(Driver.Start));
                _client = new TcpClient { NoDelay = true };
                _client.Connect(IPAddress.Loopback, Port);
                _stream = _client.GetStream();
                // With a read timeout, a frame that never comes makes the test fail after 3 s
                // instead of hanging.
                _stream.ReadTimeout = 3000;
                // On connecting, the driver shows its start screen: the LCD lines and the LEDs.
                Assert.StartsWith("a", ReadFrame());
                Assert.StartsWith("b", ReadFrame());
                Assert.StartsWith("c", ReadFrame());
                if (waitForMainDisplay)
                {
                    Thread.Sleep(5300);   // the start screen stays 5 s
                }
            }

            public void Send(params string[] frames)
            {
                foreach (var frame in frames)
                {
                    // STX and ETX frame the payload, so "A1+" goes on the wire as 0x02 A 1 + 0x03.
                    Write("\x02" + frame + "\x03");
                    // The pause paces the frames one after another.
                    Thread.Sleep(50);
                }
            }

            public void Write(string bytes)
            {
                var data = Encoding.ASCII.GetBytes(bytes);
                _stream.Write(data, 0, data.Length);
            }

            public string ReadFrame()
            {
                var sb = new StringBuilder();
                int b;
                // Reading stops at ETX; a leading STX is skipped, so the result is the payload
                // only.
                while ((b = _stream.ReadByte()) != 0x03)
                {
                    // -1 means the driver closed the connection in the middle of a frame.
                    Assert.NotEqual(-1, b);
                    if (b != 0x02) sb.Append((char)b);
                }
                return sb.ToString();
            }

            public string ReadLine(char line)
            {
                string frame;
                // Frames for other LCD lines or for the LEDs are skipped until one starts with the
                // wanted letter.
                while (!(frame = ReadFrame()).StartsWith(line.ToString())) { }
                // The line's 20 characters follow the letter; a shorter frame throws.
                return frame.Substring(1, 20);
            }

            public void Dispose()
            {
                // The client is closed first and given a moment, so the driver sees the disconnect
                // before it is stopped.
                _client.Close();
                Thread.Sleep(50);
                OnOwnThread(Driver.Stop);
                Driver.Dispose();
            }
        }

        /// <summary>The driver refuses Start and Stop on a thread it has named; the tests use a thread of their own.</summary>
        private static bool OnOwnThread(Func<bool> call)
        {
            bool result = false;
            // The result is written inside the lambda, and Join makes it visible here before it is
            // returned.
            var thread = new Thread(() => result = call());
            thread.Start();
            thread.Join();
            return result;
        }

        private static T Next<T>(BlockingCollection<T> events)
        {
            // TryTake waits up to 3 s, and an empty queue fails the test with "no event".
            Assert.True(events.TryTake(out T e, 3000), "no event");
            return e;
        }

        [Fact]
        public void NumberAndPresetKeyCallThePresetAndShiftStoresIt()
        {
            using (var kb = new Keyboard(true))
            {
                // Keys 1 and 2 followed by key D give one PresetCall with the digits combined into
                // 12.
                kb.Send("A1+", "A1-", "A2+", "A2-", "AD+", "AD-");
                var e = Next(kb.Keys);
                Assert.Equal(Cu950Function.PresetCall, e.Code);
                Assert.Equal(12, e.Number);

                // Holding key M while D is pressed turns the same input into PresetSetting for
                // preset 3.
                kb.Send("A3+", "A3-", "AM+", "AD+", "AD-", "AM-");
                e = Next(kb.Keys);
                Assert.Equal(Cu950Function.PresetSetting, e.Code);
                Assert.Equal(3, e.Number);
            }
        }

        [Fact]
        public void JoystickFrameGivesPanTiltAndZoom()
        {
            using (var kb = new Keyboard(false))
            {
                // A single B frame yields one JoystickMove with all three axes.
                kb.Send("Bh1A056");
                var e = Next(kb.Moves);
                Assert.Equal(new[] { -26, -5, -2 }, new[] { e.Pan, e.Tilt, e.Zoom });
            }
        }

        [Fact]
        public void FrameSplitOverTwoWritesStillArrives()
        {
            using (var kb = new Keyboard(false))
            {
                // The first write holds the start of the frame without its ETX.
                kb.Write("\x02" + "Bh1");
                Thread.Sleep(200);   // the driver reads the first part on its own
                // The rest, sent after the pause, must complete the same frame and give the same
                // values as the whole frame.
                kb.Write("A056" + "\x03");
                var e = Next(kb.Moves);
                Assert.Equal(new[] { -26, -5, -2 }, new[] { e.Pan, e.Tilt, e.Zoom });
            }
        }

        [Fact]
        public void HostStatusAndRefusedKeysComeBackAsLcdLines()
        {
            using (var kb = new Keyboard(true))
            {
                // The status is pushed directly into the driver as if it came from the host, and
                // the driver answers with LCD frames.
                kb.Driver.RecvMpuStatus(new Cu950MpuStatus
                {
                    MonitorID = 3, MonitorState = (short)ASMonitorState.READY,
                    CameraID = 45, DVRID = -1, CamConnectState = (short)ASCameraState.READY + 1
                });
                string first = kb.ReadLine('a');
                string second = kb.ReadLine('b');
                // The second line starts with the monitor number zero-padded to four digits and
                // ends with the camera number padded to five.
                Assert.StartsWith("0003", second);
                Assert.EndsWith("00045", second.TrimEnd());
                // The camera state is READY+1, one past ready, so the first line's last column is
                // marked.
                Assert.Equal('*', first[19]);   // the camera is not ready

                // Time search without shift is refused: the first line shows why.
                kb.Send("AT+", "AT-");
                // AT pressed and released without shift is refused, and the refusal appears on
                // line a.
                Assert.Contains("Invalid", kb.ReadLine('a'));
            }
        }

        [Fact]
        public void PlayKeySendsPlayOrPauseAfterTheRecordersReportedPlayState()
        {
            using (var kb = new Keyboard(false))
            {
                // stop is any state other than PLAY_STATE, taken as the next value.
                const short play = (short)ASVcrPlayState.PLAY_STATE, stop = play + 1;
                Action<int, short> status = (dvr, state) =>
                {
                    kb.Driver.RecvMpuStatus(new Cu950MpuStatus { MonitorID = 3, DVRID = dvr, DVRPlayStatus = state });
                    // The pause gives the driver time to take in the status before the next one or
                    // the key press.
                    Thread.Sleep(200);
                };
                // the same recorder stops
                status(5, play);
                status(5, stop);
                // After recorder 5 reports a play state followed by a stop, the play key gives
                // Play.
                kb.Send("AK+", "AK-");
                Assert.Equal(Cu950Function.Play, Next(kb.Keys).Code);
                // another recorder is chosen, stopped
                status(5, play);
                status(6, stop);
                kb.Send("AK+", "AK-");
                // The last status names recorder 6 as stopped, and Play is expected again, not the
                // earlier recorder 5's state.
                Assert.Equal(Cu950Function.Play, Next(kb.Keys).Code);
            }
        }

        [Fact]
        public void HeldLensKeyRepeatsOnlyUntilReleasedWithoutAKeyUpSubscriber()
        {
            using (var kb = new Keyboard(false))
            {
                var downs = new BlockingCollection<Cu950KeyEventArgs>();
                kb.Driver.KeyDownEX += (s, e) => downs.Add(e);
                // "Z" is sent as the keyboard's answer, so the held key produces another
                // KeyDownEX.
                kb.Send("Ap+", "Z");   // a keyboard answer is the continue tick
                Assert.Equal(Cu950Function.IrisClose, Next(downs).Code);
                // Two downs prove the press repeats rather than firing once.
                Assert.Equal(Cu950Function.IrisClose, Next(downs).Code);
                kb.Send("Ap-", "Z");
                // After release, no further down may arrive within 500 ms, even though no KeyUp
                // handler is attached.
                Assert.False(downs.TryTake(out _, 500));
            }
        }

        [Fact]
        public void KeyboardThatClosesAndReconnectsGetsTheStartScreenAtOnce()
        {
            using (var driver = new Cu950Controller())
            {
                Assert.True(OnOwnThread(driver.Start));
                try
                {
                    // Two rounds check that the second connection is served the start screen just
                    // like the first.
                    for (int i = 0; i < 2; i++)
                    {
                        using (var client = new TcpClient())
                        {
                            client.Connect(IPAddress.Loopback, Port);
                            var stream = client.GetStream();
                            stream.ReadTimeout = 3000;
                            // The first bytes must be STX and 'a' at once, without waiting for the
                            // 5 s start screen.
                            Assert.Equal(0x02, stream.ReadByte());
                            Assert.Equal('a', stream.ReadByte());
                            // the keyboard closes its side and the driver drops it, so no unread byte resets the driver
                            client.Client.Shutdown(SocketShutdown.Send);
                            // Draining until end of stream means the driver has dropped the
                            // connection before the next round connects.
                            while (stream.ReadByte() != -1) { }
                        }
                    }
                }
                finally
                {
                    OnOwnThread(driver.Stop);
                }
            }
        }

        [Fact]
        public void StartFailsWithPortRepeatErrorWhenThePortIsTaken()
        {
            var other = new TcpListener(IPAddress.Loopback, Port);
            other.Start();
            try
            {
                using (var driver = new Cu950Controller())
                {
                    ErrorType? error = null;
                    driver.Error += (s, e) => error = e.Error;
                    // Start must return false and raise Error with PortRepeatError instead of
                    // throwing.
                    Assert.False(OnOwnThread(driver.Start));
                    Assert.Equal(ErrorType.PortRepeatError, error);
                }
            }
            finally
            {
                other.Stop();
            }
        }
    }
}
