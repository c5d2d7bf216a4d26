using System.IO;
using Xunit;

namespace Program.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void EncryptedFileIsUnreadableAsTextAndReadsBackLineByLine()
        {
            var dir = Directory.CreateTempSubdirectory("enc").FullName;
            var plain = Path.Combine(dir, "plain.txt");
            var sealedFile = Path.Combine(dir, "sealed.bin");
            File.WriteAllText(plain, "user=ana\nlevel=3");

            Assert.True(Encryption.CreateEncryptedFile(plain, sealedFile));

            Assert.DoesNotContain("user=ana", File.ReadAllText(sealedFile));
            Assert.Equal(new[] { "user=ana", "level=3" }, Encryption.ReadEncryptedFile(sealedFile));
        }

        [Fact]
        public void MissingOrCorruptFilesFailWithoutThrowing()
        {
            var dir = Directory.CreateTempSubdirectory("enc").FullName;
            var garbage = Path.Combine(dir, "garbage.bin");
            File.WriteAllBytes(garbage, new byte[] { 1, 2, 3 });

            Assert.False(Encryption.CreateEncryptedFile(Path.Combine(dir, "none.txt"), Path.Combine(dir, "out.bin")));
            Assert.Empty(Encryption.ReadEncryptedFile(garbage));
            Assert.False(Encryption.CreateUnencryptedFile(Path.Combine(dir, "plain.txt"), garbage));
        }
    }
}
