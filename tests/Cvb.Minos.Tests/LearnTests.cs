/*
 * Teaches the "1771" line, learns classifiers from it and checks progress reporting and property
 * round trips. It also checks file and memory round trips of classifier and training set, and
 * reference counts. Advance and rotation transforms are checked to return new objects while
 * leaving their input unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Cvb;
using Cvb.Stubs;
using Xunit;

namespace MinosTests
{
    public class LearnTests
    {
        /// <summary>
        /// Maps (x, y) to (-y, x), a quarter turn: advance (10, 0) becomes (0, 10), and extent (0,
        /// 0, 10, 14) becomes (-14, 0, 0, 10).
        /// </summary>
        private static readonly Image.TMatrix Turn90 = new Image.TMatrix { A12 = -1, A21 = 1 };

        /// <summary>
        /// Learns with the default control structure under the name "digits" and asserts success;
        /// the caller disposes the result.
        /// </summary>
        private static SharedMinosClf Learn(Minos.MTS mts)
        {
            Minos.TLearnControlStructure lcs = Minos.TLearnControlStructure.GetDefault();
            Assert.True(Minos.Teach.LearnCLFFromMTS(mts, "digits", lcs, out SharedMinosClf clf));
            return clf;
        }

        private static (string, int, int) ModelData(Minos.CLF clf, int index)
        {
            Assert.True(Minos.GetCLFModelData(clf, index, out string name, out int advanceX, out int advanceY));
            return (name, advanceX, advanceY);
        }

        [Fact]
        public void LearningMakesAClassifierModelPerTaughtModel()
        {
            Image.IMG image = Glyphs.Draw(56, 22, 4, 4, "1771");
            Minos.MTS mts = Glyphs.Teach(image, "1771");
            // Both classifier models are later expected to carry this (12, 0) advance.
            Minos.SetMTSGlobalAdvance(mts, true, 12, 0);
            List<(int, int, int)> calls = new List<(int, int, int)>();
            Minos.TLearnControlStructure lcs = Minos.TLearnControlStructure.GetDefault();
            lcs.Param1 = 7;
            // Checks that each handle passed in is an MTS instance, and records total, correct and
            // current.
            lcs.ShowProgress = (data, instance, total, correct, current) =>
            {
                Assert.True(Minos.IsMTSInstance(instance));
                calls.Add((total, correct, current));
                return true;
            };
            Assert.True(Minos.Teach.LearnCLFFromMTS(mts, "digits", lcs, out SharedMinosClf clf));
            // Four instances give four calls, with total 4 and both correct and current rising
            // from 1 to 4.
            Assert.Equal(new[] { (4, 1, 1), (4, 2, 2), (4, 3, 3), (4, 4, 4) }, calls);
            // One classifier model per taught model, not per instance.
            Assert.Equal(2, Minos.NumCLFModels(clf));
            Assert.Equal(("1", 12, 0), ModelData(clf, 0));
            Assert.Equal(("7", 12, 0), ModelData(clf, 1));
            Assert.True(Minos.GetCLFLCS(clf, out Minos.TLearnControlStructure read));
            // Param1 reads back as set, and Param2 and Param6 are expected at 1000 and 2.
            Assert.Equal((7, 1000, 2), (read.Param1, read.Param2, read.Param6));
            Assert.Equal("digits", Minos.CLFMTSName(clf));
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", Minos.CLFCreationDate(clf));
            Assert.True(Minos.GetCLFThreshold(clf, out double threshold));
            // Threshold 80 for a training set created with 0.8.
            Assert.Equal(80, threshold, 6);
            Assert.True(Minos.GetCLFQualityType(clf, out Minos.QualityMeasureMethod quality));
            Assert.Equal(Minos.QualityMeasureMethod.Quality_ReturnCorrelation, quality);
            clf.Dispose();

            // Learning into a plain CLF out reports Quality_Unnormalized, where the SharedMinosClf
            // out reported Quality_ReturnCorrelation.
            Assert.True(Minos.Teach.LearnCLFFromMTS(mts, "digits", lcs, out Minos.CLF plain));
            Assert.True(Minos.GetCLFQualityType(plain, out quality));
            Assert.Equal(Minos.QualityMeasureMethod.Quality_Unnormalized, quality);
            Minos.ReleaseClf(ref plain);

            // Returns true for current 1 and false for 2, so learning stops, returns false and
            // leaves the out null.
            lcs.ShowProgress = (data, instance, total, correct, current) => current < 2;
            Assert.False(Minos.Teach.LearnCLFFromMTS(mts, "digits", lcs, out SharedMinosClf stopped));
            Assert.Null(stopped);
            Minos.MTS empty = Minos.Teach.CreateMTS(2, 0.8);
            // An empty training set fails and yields no classifier.
            Assert.False(Minos.Teach.LearnCLFFromMTS(empty, "empty", lcs, out Minos.CLF none));
            Assert.False(Minos.IsCLF(none));
            Minos.ReleaseMts(ref empty);
            Minos.ReleaseMts(ref mts);
            StubImage.Release(image);
        }

        [Fact]
        public void ClassifierPropertiesReadBackWhatWasSet()
        {
            Image.IMG image = Glyphs.Draw(56, 22, 4, 4, "1771");
            Minos.MTS mts = Glyphs.Teach(image, "1771");
            using (SharedMinosClf clf = Learn(mts))
            {
                Assert.True(Minos.GetCLFExtent(clf, out int left, out int top, out int right, out int bottom));
                // The extent equals the 10 x 14 feature window the models were taught with.
                Assert.Equal((0, 0, Glyphs.Width, Glyphs.Height), (left, top, right, bottom));
                Assert.True(Minos.SetCLFTrigger(clf, 30));
                Assert.True(Minos.GetCLFTrigger(clf, out int trigger));
                Assert.Equal(30, trigger);
                Assert.True(Minos.SetCLFThreshold(clf, 65.5));
                Assert.True(Minos.GetCLFThreshold(clf, out double threshold));
                Assert.Equal(65.5, threshold);
                Assert.True(Minos.SetCLFQualityType(clf, Minos.QualityMeasureMethod.Quality_Unnormalized));
                Assert.True(Minos.GetCLFQualityType(clf, out Minos.QualityMeasureMethod quality));
                Assert.Equal(Minos.QualityMeasureMethod.Quality_Unnormalized, quality);
                Assert.True(Minos.SetCLFComment(clf, "seven and one"));
                Assert.Equal("seven and one", Minos.CLFComment(clf));
                Assert.True(Minos.SetCLFModelData(clf, 1, "L", 14, 2));
                Assert.Equal(("L", 14, 2), ModelData(clf, 1));
                // Index 2 lies past the two models: setting fails, and getting fails with an empty
                // name.
                Assert.False(Minos.SetCLFModelData(clf, 2, "X", 1, 1));
                Assert.False(Minos.GetCLFModelData(clf, 2, out string name, out _, out _));
                Assert.Equal("", name);
            }
            Minos.ReleaseMts(ref mts);
            StubImage.Release(image);
        }

        [Fact]
        public void SavedAndLoadedClassifiersAndTrainingSetsKeepTheirContent()
        {
            Image.IMG image = Glyphs.Draw(56, 22, 4, 4, "1771");
            Minos.MTS mts = Glyphs.Teach(image, "1771");
            Minos.SetMTSComment(mts, "line");
            string clfFile = Path.GetTempFileName(), mtsFile = Path.GetTempFileName();
            using (SharedMinosClf clf = Learn(mts))
            {
                Minos.SetCLFComment(clf, "kept");
                Minos.SetCLFTrigger(clf, 12);
                Assert.True(Minos.WriteCLFFile(clf, clfFile));
                Assert.True(Minos.LoadCLFFile(clfFile, out SharedMinosClf loaded));
                // An exact-size buffer is needed: one byte short fails.
                long size = Minos.GetCLFSize(clf);
                IntPtr memory = Marshal.AllocHGlobal((IntPtr)size);
                Assert.False(Minos.CLFToMemory(clf, memory, size - 1));
                Assert.True(Minos.CLFToMemory(clf, memory, size));
                // The copy is used after the buffer is freed, so it must not depend on that
                // memory.
                Assert.True(Minos.MemoryToCLF(memory, size, out Minos.CLF copy));
                Marshal.FreeHGlobal(memory);
                foreach (Minos.CLF other in new Minos.CLF[] { loaded, copy })
                {
                    Assert.True(Minos.IsCLF(other));
                    Assert.False(Minos.IsOldCLF(other));
                    // File and memory copies keep comment, training set name, creation date,
                    // trigger, model data and size.
                    Assert.Equal(("kept", "digits", Minos.CLFCreationDate(clf)), (Minos.CLFComment(other), Minos.CLFMTSName(other), Minos.CLFCreationDate(other)));
                    Assert.True(Minos.GetCLFTrigger(other, out int trigger));
                    Assert.Equal(12, trigger);
                    Assert.Equal(ModelData(clf, 1), ModelData(other, 1));
                    Assert.Equal(Minos.GetCLFSize(clf), Minos.GetCLFSize(other));
                }
                loaded.Dispose();
                // The extra reference keeps copy alive after one release through again. After the
                // second release, again no longer names a CLF.
                Assert.True(Minos.ShareClf(copy));
                Minos.CLF again = copy;
                Assert.True(Minos.ReleaseClf(ref again) && Minos.IsCLF(copy));
                Minos.ReleaseClf(ref copy);
                Assert.False(Minos.IsCLF(again));
            }
            // An MTS handle is recognised as neither kind of classifier.
            Assert.False(Minos.IsCLF(mts.ToIntPtr()) || Minos.IsOldCLF(mts.ToIntPtr()));

            Assert.True(Minos.WriteMTSFile(mts, mtsFile));
            // Writing leaves the modified flag clear.
            Assert.True(Minos.GetMTSModified(mts, out bool modified) && !modified);
            Assert.True(Minos.LoadMTSFile(mtsFile, out SharedMts read));
            long mtsSize = Minos.GetMTSSize(mts);
            IntPtr buffer = Marshal.AllocHGlobal((IntPtr)mtsSize);
            Assert.False(Minos.MTSToMemory(mts, buffer, mtsSize - 1));
            Assert.True(Minos.MTSToMemory(mts, buffer, mtsSize));
            Assert.True(Minos.MemoryToMTS(buffer, mtsSize, out Minos.MTS fromMemory));
            Marshal.FreeHGlobal(buffer);
            foreach (Minos.MTS other in new Minos.MTS[] { read, fromMemory })
            {
                // Both copies hold one image, two models, four instances and the comment. Instance
                // 2 sits at 4 + 2 * 12 = 28, and the stored pixels equal the drawn ones.
                Assert.Equal((1, 2, 4, "line"), (Minos.NumMTSImages(other), Minos.NumMTSModels(other), Minos.NumMTSInstances(other), Minos.MTSComment(other)));
                Assert.Equal("7", Minos.GetModelName(Minos.GetMTSModel(other, 1)));
                Assert.Equal(28.0, Minos.InstanceX(Minos.GetMTSInstance(other, 2)));
                Assert.Equal(StubImage.Pixels(image), StubImage.Pixels(Minos.GetImageFromImage(Minos.GetMTSImage(other, 0))));
                Assert.True(Minos.GetMTSModified(other, out modified) && !modified);
            }
            read.Dispose();
            Minos.ReleaseMts(ref fromMemory);

            Assert.False(Minos.LoadCLFFile(clfFile + ".missing", out Minos.CLF missing));
            Assert.False(Minos.LoadMTSFile(clfFile, out Minos.MTS wrongKind));
            File.Delete(clfFile);
            File.Delete(mtsFile);
            Minos.ReleaseMts(ref mts);
            StubImage.Release(image);
        }

        [Fact]
        public void TransformsMakeNewObjectsAndLeaveTheirInput()
        {
            Image.IMG image = Glyphs.Draw(56, 22, 4, 4, "1771");
            Minos.MTS mts = Glyphs.Teach(image, "1771");
            using (SharedMinosClf clf = Learn(mts))
            {
                // Returns a new classifier whose two models both advance (14, 1).
                Assert.True(Minos.Teach.CLFSetGlobalAdvance(clf, 14, 1, out SharedMinosClf moved));
                Assert.Equal(("1", 14, 1), ModelData(moved, 0));
                Assert.Equal(("7", 14, 1), ModelData(moved, 1));
                moved.Dispose();

                Assert.True(Minos.Teach.CLFTransform(clf, Turn90, out SharedMinosClf turned));
                // Model 1's advance (10, 0) turns to (0, 10).
                Assert.Equal(("7", 0, 10), ModelData(turned, 1));
                Assert.True(Minos.GetCLFExtent(turned, out int left, out int top, out int right, out int bottom));
                Assert.Equal((-Glyphs.Height, 0, 0, Glyphs.Width), (left, top, right, bottom));
                Minos.CLF turnedHandle = turned;
                // After the wrapper is disposed, the raw handle taken from it no longer names a
                // CLF.
                turned.Dispose();
                Assert.False(Minos.IsCLF(turnedHandle));
                // The source keeps its unturned (10, 0) advance and extent; without
                // SetMTSGlobalAdvance its advance is 10 in x.
                Assert.Equal(("7", 10, 0), ModelData(clf, 1));
                Assert.True(Minos.GetCLFExtent(clf, out left, out top, out right, out bottom));
                Assert.Equal((0, 0, Glyphs.Width, Glyphs.Height), (left, top, right, bottom));
            }

            Assert.True(Minos.Teach.MTSTransform(mts, Turn90, out SharedMts turnedMts));
            Minos.MTSMODEL model = Minos.GetMTSModel(turnedMts, 1);
            Assert.True(Minos.GetModelAdvance(model, out double advanceX, out double advanceY));
            Assert.Equal((0.0, 10.0), (advanceX, advanceY));
            Assert.True(Minos.GetFeatureWindow(model, out Image.TArea window));
            // Window corners P1 (10, 0) and P2 (0, 14) turn to (0, 10) and (-14, 0).
            Assert.Equal((0.0, 10.0, -14.0, 0.0), (window.X1, window.Y1, window.X2, window.Y2));
            // The turned training set holds new, different image pixels.
            Assert.NotEqual(StubImage.Pixels(image), StubImage.Pixels(Minos.GetImageFromImage(Minos.GetMTSImage(turnedMts, 0))));
            turnedMts.Dispose();
            // The source training set keeps its advance and instance position.
            Assert.True(Minos.GetModelAdvance(Minos.GetMTSModel(mts, 1), out advanceX, out advanceY));
            Assert.Equal((10.0, 0.0), (advanceX, advanceY));
            Assert.Equal(28.0, Minos.InstanceX(Minos.GetMTSInstance(mts, 2)));
            Minos.ReleaseMts(ref mts);
            StubImage.Release(image);
        }
    }//class
}//namespace
