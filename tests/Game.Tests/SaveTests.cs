/*
 * Tests that the model survives the XML save and the legacy .dat save. Each test changes
 * Model.instance, calls save(), then loads into a fresh Model, so only what reached the disk can
 * pass. The XML test also checks that a hash is stored in PlayerPrefs under "savefile_hash". A
 * second test edits the saved XML and expects load() to refuse it. The last two tests cover the
 * .dat file: it is written and read back when the XML path can't be written, and it is deleted
 * when its bytes don't form a valid save.
 */
using System.IO;
using jargon.stirfried;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>J17: model.xml with its hash, an edited file refused, the legacy .dat.</summary>
  public class SaveTests : Host
  {
    /// <summary>
    /// Builds an ingredient SKU whose productid is derived from the id, so Sku(12, 3) gives
    /// productid "p12" and quantity 3; the other string fields are set so that none is null.
    /// </summary>
    static SKU Sku(long id, int quant) { return new SKU { id = id, quant = quant, productid = "p" + id, title = "t", meta = "", type = "ingredient" }; }

    [Fact]
    public void TheModelIsSavedAndReadBack()
    {
      Model.instance.soundOn = false;
      Model.instance.pantry.Add(Sku(12, 3));
      Model.instance.player.setXP(42);
      Model.instance.save();
      Assert.True(File.Exists(ModelSerializer.PATHXML));
      Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("savefile_hash")));

      // A new Model rather than Model.instance, so the asserted values must come from the file and
      // not from memory.
      var loaded = new Model();
      loaded.load();
      Assert.False(loaded.soundOn);
      Assert.Equal(42, loaded.player.XP());
      Assert.Equal(12, loaded.pantry[0].id);
      Assert.Equal(3, loaded.pantry[0].quant);
    }

    [Fact]
    public void AnEditedFileIsRefused()
    {
      Model.instance.player.setXP(42);
      Model.instance.save();
      // Changing "42" to "9999" alters the saved XP without updating the stored hash, so the file
      // no longer matches it.
      File.WriteAllText(ModelSerializer.PATHXML, File.ReadAllText(ModelSerializer.PATHXML).Replace("42", "9999"));

      var loaded = new Model();
      loaded.load();
      // Zero is the XP of a fresh Model, so the edited file's values were not taken.
      Assert.Equal(0, loaded.player.XP());
    }

    [Fact]
    public void TheLegacyFileIsWrittenAndReadWhenNoXmlCan()
    {
      // A folder where model.xml should be: the xml save fails and the legacy file is written.
      Directory.CreateDirectory(Path.GetDirectoryName(Model.PATHDAT));
      // A directory at the XML path makes writing model.xml fail, which forces save() to write the
      // .dat file.
      Directory.CreateDirectory(ModelSerializer.PATHXML);
      try
      {
        Model.instance.musicOn = false;
        Model.instance.pantry.Add(Sku(15, 2));
        Model.instance.player.setXP(7);
        Model.instance.save();
        Assert.True(File.Exists(Model.PATHDAT));

        var loaded = new Model();
        loaded.load();
        Assert.False(loaded.musicOn);
        Assert.Equal(7, loaded.player.XP());
        Assert.Equal(15, loaded.pantry[0].id);
      }
      finally
      {
        // Removing the directory and the .dat file lets later tests write model.xml normally.
        Directory.Delete(ModelSerializer.PATHXML);
        File.Delete(Model.PATHDAT);
      }
    }

    [Fact]
    public void ALegacyFileOfAnotherVersionIsDeleted()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(Model.PATHDAT));
      // Three bytes that do not form a readable legacy save.
      File.WriteAllBytes(Model.PATHDAT, new byte[] { 1, 2, 3 });
      var loaded = new Model();
      // The item is added before load(), so an empty pantry afterwards shows that load() reset the
      // model even though the file was unreadable.
      loaded.pantry.Add(Sku(1, 1));
      loaded.load();
      Assert.Empty(loaded.pantry);
      Assert.False(File.Exists(Model.PATHDAT));
    }
  }
}
