/*
 * Checks two battle cases: an all-element status change that raises each element level and caps
 * each one on its own, and battle speech text that must load the same with or without a trailing
 * newline or a blank line. The speech test writes raw text into the asset loader's unzip
 * directory, names each file by the MD5 of the unit code plus ".unity3d", and registers a matching
 * unit row before loading.
 */
using System.IO;
using System.Reflection;
using System.Text;
using Belrador.System.Crypt;
using Xunit;

public class BattleFaultTests
{
    static Unit NewUnit(string code, int element, int elementLv)
    {
        var u = new Unit("A", "B", "", code, null, "", new EntrySkill("", "", "", "", "", "", ""),
            new Parameter(1, 0, 100, 100, 1000, 1f, 0f), new AttributeData(0, 0, 0, 1, element, elementLv, 0), 1);
        // Each unit is set up as a player before it is used.
        u.SetParam(Unit.UNIT.PLAYER);
        return u;
    }

    [Fact]
    public void ElementAllRaisesEachOwnElementClampedOnItsOwn()
    {
        // Element 1 starts at 19, and element 2 is at 5 after the add. The skill's "3&" argument
        // is expected to give 20 (19 + 3 = 22, capped), 8, and leave element 3 at 0.
        var u = NewUnit("T_U", 1, 19);
        u.NowStatus.AddElementLevel(2, 5);
        var sk = BattleData.GetSkillData(new MstSkill("T_SK", "T_SK", "", 0, 1, "", 0, 7, 10, 100, 0, "", 0, 0, 0, 0, "",
            (int)Special.STATUSCHANGE.ATTRIBUTE_ADD_DARKNESS, "3&", 0, null, 0, null, 0, null, 0, null, 0, null, 0, "", 0, ""));
        Assert.True(BattleMath.StatusChange(sk, u));
        Assert.Equal(new[] { 20, 8, 0 }, new[] { u.NowStatus.GetElementLevel(1), u.NowStatus.GetElementLevel(2), u.NowStatus.GetElementLevel(3) });
    }

    [Fact]
    public void SpeechLoadsWithOrWithoutATrailingNewline()
    {
        string category = MstContent.GetCategoryName(MstContent.Category.BattleText);
        // The private PrepareUnzipPath method, reached by reflection, gives the directory that the
        // speech loader reads for this category.
        string dir = (string)typeof(PersistentAssetLoader).GetMethod("PrepareUnzipPath", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { category, string.Empty, string.Empty });
        MstUnit.CreateTable();
        // Case A has no trailing newline and has "@now" on its hit word, which is why the hit
        // check below uses StartsWith. Case B adds a blank line and a final newline.
        foreach (var (code, text) in new[] { ("T_SPEECH_A", "1,100,v1,Hit@now\n11,100,v2,Won"), ("T_SPEECH_B", "1,100,v1,Hit\n\n11,100,v2,Won\n") })
        {
            File.WriteAllBytes(Path.Combine(dir, Hash.Md5Sum(code + ".unity3d")), Encoding.UTF8.GetBytes(text));
            MstUnit.ImportTable(new[] { new MstUnit(code, "Tom", "Test", "", "", 3, code, 1, "", "JOB_KNIGHT", "AI", 3, 100, 50, 100,
                5, 1, 500, 100, new AttackSkillCodes("", "", ""), new DefenseSkillCodes("", ""), "") }, null);
            var speech = new BattleSpeech();
            speech.UnitTextLoad(NewUnit(code, 0, 0));
            Assert.Equal("v2", speech.GetWord(BattleSpeech.TYPE.CLAER).Voice);
            Assert.StartsWith("Hit", speech.GetWord(BattleSpeech.TYPE.ATTACK_HIT).Word);
            Assert.Null(speech.GetWord(BattleSpeech.TYPE.BOSS_DOWN));
        }
    }
}
