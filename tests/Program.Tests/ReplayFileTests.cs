using System.IO;
using System.Text;
using TellaDor.Services.Replay;
using Xunit;

namespace Program.Tests
{
    public class ReplayFileTests
    {
        // The head of a replay as RecordService.WriteInitialData writes it (BinaryWriter, ASCII): version 0, the
        // session header (marked -3), the exercise, then the fixed time step; RecordService.SaveReplayFile then
        // compresses the .smkr to .smkrz. (RecordService itself runs only inside the simulation scene.)
        private static string WriteReplay(string folder, string sessionId, bool withHeader)
        {
            string smkr = Path.Combine(folder, "replay_" + sessionId + ".smkr");
            using (var writer = new BinaryWriter(new FileStream(smkr, FileMode.CreateNew), Encoding.ASCII))
            {
                writer.Write(0);
                if (withHeader)
                {
                    writer.Write(-3);
                    foreach (string s in new[] { "10/12/2026", "09:30", "Ana", "Testland", "RIGID_TRUCK" }) writer.Write(s);
                }
                foreach (string s in new[] { "FreeDriving", "FreeDriving", "Free driving", "Drive freely" }) writer.Write(s);
                writer.Write((short)1);
                writer.Write("SCENARIO");
                writer.Write("Testland");
                writer.Write(0.02f);
            }
            Assert.Equal(1, lzma.LzmaUtilEncode(smkr, smkr + "z"));
            File.Delete(smkr);
            return smkr + "z";
        }

        // Job (play back a replay; the instructor's replay list): the file manager unpacks a recorded replay and
        // reads its version, who drove where with what, and the exercise with its parameters; the unpacked copy is
        // removed and the recording stays.
        [Fact]
        public void RecordedReplayHeadIsReadFromTheCompressedFile()
        {
            string file = WriteReplay(Directory.CreateTempSubdirectory("rec").FullName, "S1", true);

            Assert.True(new ReplayFileManager().ReadTopFileInformationAndClose(file, out ReplayTopInformation top));

            Assert.Equal(ReplayVersion.v0, top.version);
            Assert.Equal("Ana", top.header.StudentName);
            Assert.Equal("Testland", top.header.Scenery);
            Assert.Equal("RIGID_TRUCK", top.header.Vehicle);
            Assert.Equal("Free driving", top.exercise.exerciseConfiguration.Title);
            Assert.Equal("Testland", top.exercise.ExerciseParams["SCENARIO"]);
            Assert.True(File.Exists(file));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "replay_S1.smkr"))); // unpacked into the temp folder
        }

        // A replay already unpacked (.smkr) is read where it is, and stays there.
        [Fact]
        public void UnpackedReplayIsReadAndKept()
        {
            string smkr = WriteReplay(Directory.CreateTempSubdirectory("rec").FullName, "S4", true).TrimEnd('z');
            Assert.Equal(1, lzma.LzmaUtilDecode(smkr + "z", smkr));

            Assert.True(new ReplayFileManager().ReadTopFileInformationAndClose(smkr, out ReplayTopInformation top));

            Assert.Equal("Ana", top.header.StudentName);
            Assert.True(File.Exists(smkr));
        }

        // A replay without the session header (no -3 mark) still gives its exercise, with an empty header;
        // a file that is not a packed replay is refused.
        [Fact]
        public void ReplayWithoutHeaderGivesTheExerciseAndABadFileIsRefused()
        {
            string folder = Directory.CreateTempSubdirectory("rec").FullName;
            var files = new ReplayFileManager();

            Assert.True(files.ReadTopFileInformationAndClose(WriteReplay(folder, "S2", false), out ReplayTopInformation top));
            Assert.Equal(string.Empty, top.header.StudentName);
            Assert.Equal("FreeDriving", top.exercise.exerciseConfiguration.Id);

            string bad = Path.Combine(folder, "replay_S3.smkrz");
            File.WriteAllText(bad, "not a replay");
            Assert.False(files.ReadHeaderAndClose(bad, out SessionInfo header));
            Assert.Equal(string.Empty, header.Vehicle);
        }
    }
}
