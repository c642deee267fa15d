/*
 * Drives LogisticsWrapper from configs of [camera] and [parcel] sections, written into a temporary
 * folder for each test. A test calls Initialization through Init, optionally calls Start, and
 * reads parcel events from a blocking queue fed by CodeHandle. StopApp ends the test. The asserts
 * pin down how codes, areas, weight, volume and gray PGM images reach LogisticsCodeEventArgs, how
 * camera loss and status are reported, and how camera parameters are clamped.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using LogisticsBaseCSharp;
using Xunit;

namespace TorviTro.Tests.Logistics
{
    // LogisticsWrapper over the LogisticsBasemd stand-in, on configs written here
    public class LogisticsWrapperTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and
        /// wrapper, and Dispose removes the folder afterwards.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("logistics").FullName;
        private readonly LogisticsWrapper wrapper = new LogisticsWrapper();
        private readonly BlockingCollection<LogisticsCodeEventArgs> parcels = new BlockingCollection<LogisticsCodeEventArgs>();

        /// <summary>
        /// Subscribes the queue before any test starts the wrapper. It also writes p.pgm, a binary
        /// PGM that is 4 pixels wide and 2 high with maximum 255; its rows are 0,50,100,150 and
        /// 200,250,1,2, and the pixel asserts index into these bytes.
        /// </summary>
        public LogisticsWrapperTests()
        {
            wrapper.CodeHandle += (sender, e) => parcels.Add(e);
            // 4x2 gray image
            File.WriteAllBytes(Path.Combine(dir, "p.pgm"), "P5 4 2 255\n"u8.ToArray().Concat(new byte[] { 0, 50, 100, 150, 200, 250, 1, 2 }).ToArray());
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private int Init(string config)
        {
            File.WriteAllText(Path.Combine(dir, "a.cfg"), config);
            return wrapper.Initialization(Path.Combine(dir, "a.cfg"));
        }

        private LogisticsCodeEventArgs Next()
        {
            LogisticsCodeEventArgs e;
            Assert.True(parcels.TryTake(out e, 5000));
            return e;
        }

        [Fact]
        public void ParcelIsDecoded()
        {
            // Two code/area pairs give two entries each in CodeList and AreaList, in config order;
            // without a result key, OutputResult is 1.
            Assert.True(Init("[camera]\nkey=C1\n[parcel]\nkey=PIC-1\ncode=YT001\narea=1.9,2,30.5,2,30.5,12.7,1.9,12.7\ncode=JD002\n"
                + "area=0,0,1,0,1,1,0,1\nweight=1250\nvolume=300,200,150.5\nimage=p.pgm\n") > 0);
            Assert.True(wrapper.Start() > 0);

            LogisticsCodeEventArgs e = Next();
            Assert.Equal("PIC-1", e.CameraID);
            Assert.Equal(1, e.OutputResult);
            Assert.Equal(new[] { "YT001", "JD002" }, e.CodeList);
            Assert.Equal(2, e.AreaList.Count);
            // Float corners are truncated to whole pixels (1.9 to 1, 30.5 to 30, 12.7 to 12), and
            // the first corner is repeated at the end, closing the outline with five points.
            Assert.Equal(new[] { new Point(1, 2), new Point(30, 2), new Point(30, 12), new Point(1, 12), new Point(1, 2) }, e.AreaList[0]);
            Assert.Equal(1250, e.Weight);
            Assert.Equal(new float[] { 300, 200, 150.5f }, new[] { e.VolumeInfo.length, e.VolumeInfo.width, e.VolumeInfo.height });
            using (Bitmap image = e.OriginalImage)
            {
                Assert.Equal(new Size(4, 2), image.Size);
                // The gray byte shows in the colour channels: pixel (3,0) is byte 150, and pixel
                // (0,1) is byte 200, the first byte of row 1.
                Assert.Equal(150, image.GetPixel(3, 0).R);
                Assert.Equal(200, image.GetPixel(0, 1).G);
            }
            Assert.Null(e.WaybillImage);
            Assert.True(wrapper.StopApp());
        }

        [Fact]
        public void NoCodeParcelCarriesWaybillImageOnly()
        {
            // Only result and waybill keys are given. Result 5 passes through, the lists come back
            // empty rather than null, volume is zero and only WaybillImage is set, its pixel (1,1)
            // being byte 250.
            Assert.True(Init("[parcel]\nkey=PIC-2\nresult=5\nwaybill=p.pgm\n") > 0);
            wrapper.Start();

            LogisticsCodeEventArgs e = Next();
            Assert.Equal(5, e.OutputResult);
            Assert.Empty(e.CodeList);
            Assert.Empty(e.AreaList);
            Assert.Equal(0f, e.VolumeInfo.length);
            Assert.Null(e.OriginalImage);
            using (Bitmap waybill = e.WaybillImage)
            {
                Assert.Equal(250, waybill.GetPixel(1, 1).B);
            }
            Assert.True(wrapper.StopApp());
        }

        [Fact]
        public void ImageRowsStayAlignedWhenTheWidthIsNotAMultipleOfFour()
        {
            // Each row holds three pixels, but Bitmap rows are padded to a multiple of four bytes,
            // so row 1 reads 40,50,60 only if each PGM row is copied to the start of its own
            // padded row.
            File.WriteAllBytes(Path.Combine(dir, "odd.pgm"), "P5 3 2 255\n"u8.ToArray().Concat(new byte[] { 10, 20, 30, 40, 50, 60 }).ToArray());
            Assert.True(Init("[parcel]\nkey=P\nimage=odd.pgm\n") > 0);
            wrapper.Start();

            using (Bitmap image = Next().OriginalImage)
            {
                Assert.Equal(new[] { 40, 50, 60 }, Enumerable.Range(0, 3).Select(x => (int)image.GetPixel(x, 1).R));
            }
            Assert.True(wrapper.StopApp());
        }

        [Fact]
        public void OfflineCameraIsReportedToTheListener()
        {
            // online=0 marks C2 offline, and user_id becomes the CameraUserID and deviceUserID
            // reported for that camera.
            Assert.True(Init("[camera]\nkey=C1\nuser_id=Top\n[camera]\nkey=C2\nuser_id=Side\nonline=0\n[parcel]\nkey=P\n") > 0);
            BlockingCollection<CameraStatusArgs> lost = new BlockingCollection<CameraStatusArgs>();
            wrapper.CameraDisconnectEventHandler += (sender, e) => lost.Add(e);
            Assert.True(wrapper.AttachCameraDisconnectCB());
            wrapper.Start();

            CameraStatusArgs status;
            Assert.True(lost.TryTake(out status, 5000));
            Assert.Equal("C2", status.CameraKey);
            Assert.Equal("Side", status.CameraUserID);
            Assert.False(status.IsOnline);

            CameraTagsArray cameras = new CameraTagsArray();
            string json = wrapper.GetCamerasStatus(ref cameras);
            Assert.Contains("\"key\":\"C1\"", json);
            // the library keeps the JSON it returns: asking again must not free it twice
            CameraTagsArray again = new CameraTagsArray();
            Assert.Equal(json, wrapper.GetCamerasStatus(ref again));
            // The status array lists both cameras in config order with their online flags, and
            // GetWorkCameraCount counts the offline camera too.
            Assert.Equal(2, cameras.totalCameraNum);
            Assert.Equal(new[] { true, false }, cameras.cameraTagsList.Select(t => t.isOnline));
            Assert.Equal("Top", cameras.cameraTagsList[0].deviceUserID);
            Assert.Equal(2, wrapper.GetWorkCameraCount());
            Next();
            Assert.True(wrapper.StopApp());
        }

        [Fact]
        public void DetachedListenerHearsNothing()
        {
            Assert.True(Init("[camera]\nkey=C1\nonline=0\n[parcel]\nkey=P\n") > 0);
            int lost = 0;
            wrapper.CameraDisconnectEventHandler += (sender, e) => lost++;
            // Detaching before any attach reports false; only a detach that follows an attach
            // returns true, and after it the offline camera raises no event.
            Assert.False(wrapper.DetachCameraDisconnectCB());
            wrapper.AttachCameraDisconnectCB();
            Assert.True(wrapper.DetachCameraDisconnectCB());
            wrapper.Start();

            // Waiting for the parcel shows the run has taken place, so a lost count of 0 is not
            // merely an early read.
            Next();
            Assert.True(wrapper.StopApp());
            Assert.Equal(0, lost);
        }

        [Fact]
        public void CameraParametersAreKeptPerCameraAndOutOfRangeTakesMinimum()
        {
            Assert.True(Init("[camera]\nkey=C1\n[camera]\nkey=C2\n[camera]\nkey=C3\nonline=0\n") > 0);

            Assert.True(wrapper.SetExposureTime(1, 8000));
            Assert.Equal(8000, wrapper.GetExposureTime(1));
            // Index 9 is past the last of the three cameras and falls back to camera 0, which is
            // why index 0 then reads 9000.
            Assert.True(wrapper.SetExposureTime(9, 9000));
            Assert.Equal(9000, wrapper.GetExposureTime(0));
            // Exposure 5 is below the range and is raised to 20, while camera 1 keeps its own
            // 8000.
            Assert.True(wrapper.SetExposureTime(0, 5));
            Assert.Equal(20, wrapper.GetExposureTime(0));
            Assert.Equal(8000, wrapper.GetExposureTime(1));
            // all cameras: the offline one fails the call, the others still take the value
            Assert.False(wrapper.SetExposureTime(-1, 7000));
            Assert.Equal(7000, wrapper.GetExposureTime(1));

            // Gain 99 and frame rate 0 lie outside their ranges and both read back as the minimum
            // 1; contrast 70 is kept.
            Assert.True(wrapper.SetGain(0, 99));
            Assert.Equal(1, wrapper.GetGain(0));
            Assert.True(wrapper.SetContrast(0, 70));
            Assert.Equal(70, wrapper.GetContrast(0));
            Assert.True(wrapper.SetFrameRate(0, 0));
            Assert.Equal(1, wrapper.GetFrameRate(0));
            Assert.True(wrapper.StopApp());
        }

        [Fact]
        public void ParametersWithoutCameraFail()
        {
            Assert.True(Init("[parcel]\nkey=P\n") > 0);
            Assert.False(wrapper.SetExposureTime(0, 8000));
            Assert.Equal(-2, wrapper.GetExposureTime(0));
            Assert.True(wrapper.StopApp());
        }

        [Fact]
        public void EmptyStopSignalEndsTheRun()
        {
            // Three parcels, the last without a code; only P1 ever reaches the queue, because the
            // handler ends the run during its event.
            Assert.True(Init("[parcel]\nkey=P1\ncode=YT001\n[parcel]\nkey=P2\ncode=YT002\n[parcel]\nkey=P3\n") > 0);
            bool[] answers = null;
            // The ?? keeps only the answers from the first event, which this handler receives
            // after the queue handler added in the constructor.
            wrapper.CodeHandle += (sender, e) => answers = answers ?? new[]
            {
                wrapper.SetStopSignal("yt001", 1), wrapper.SetStopSignal("YT002", 0),
                wrapper.SetStopSignal("YT001", 3), wrapper.SetStopSignal("", 0)
            };
            wrapper.Start();

            Assert.Equal("P1", Next().CameraID);
            Assert.True(wrapper.StopApp());
            // Lowercase yt001 with 1 is accepted, YT002 with 0 and YT001 with 3 are refused, and
            // the empty code is accepted; P2 and P3 are never raised.
            Assert.Equal(new[] { true, false, false, true }, answers);
            Assert.Empty(parcels);
        }

        /// <summary>
        /// A config path that does not exist and a config naming a missing image both make
        /// Initialization return a negative value.
        /// </summary>
        [Theory]
        [InlineData("missing.cfg")]
        [InlineData("a.cfg")]
        public void BadConfigFailsInitialization(string name)
        {
            File.WriteAllText(Path.Combine(dir, "a.cfg"), "[parcel]\nkey=P\nimage=missing.pgm\n");
            Assert.True(wrapper.Initialization(Path.Combine(dir, name)) < 0);
        }
    }
}
