using System.IO;
using Xunit;

namespace rEASYze.Tests
{
    /// <summary>
    /// A labeling profile file is written and read the way Beschriften_Grid saves and loads it.
    /// The slots stay empty: the formatter reflects over BeschriftungsBild_Save's WPF members,
    /// which Mono cannot load.
    /// </summary>
    public class Beschriftung_SaveTests
    {
        [Fact]
        public void Saved_Profile_Loads_Back()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".rsz");
            try
            {
                new Beschriftung_Save().Serialize(path);

                Beschriftung_Save loaded = new Beschriftung_Save().Deserialize(path);

                Assert.NotNull(loaded);
                Assert.Null(loaded.Mitte);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void A_Failed_Save_Reaches_The_Caller_And_A_Bad_File_Loads_As_Null()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.ThrowsAny<IOException>(() => new Beschriftung_Save().Serialize(Path.Combine(folder, "profile.rsz")));

            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".rsz");
            File.WriteAllText(path, "no profile");
            try
            {
                Assert.Null(new Beschriftung_Save().Deserialize(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
