/*
 * These tests build a played game through GameData's public methods and check what each reset
 * clears, how completing a level updates progress, how statistics and bonus points count, and that
 * options reset to fresh values. Save and Load round-trip a game through JackSerializer in memory,
 * and the final test reads the same bytes with protobuf-net's default serializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RentaVia;
using Xunit;

public class GameDataTests
{
    // A game as the player leaves it: two levels, the second unlocked, stats, powers and options.
    static GameData Played()
    {
        // Matches how the example starts a new game: a fresh GameData followed by HardReset.
        GameData data = new GameData();
        data.HardReset();
        data.Name = "Jack";
        data.Progress.SetOrCreateCurrentLevel("L1");
        bool updateGaragePoints;
        // Naming "L2" as the next level unlocks it, and the score 1200 is later checked as L1's
        // score after a save and load.
        data.Progress.SetCurrentLevelCompleted("L2", out updateGaragePoints, 1200, 3);
        data.Statistics.IncreaseStat("Jumps", 5);
        data.Bonus.IncreasePoints(40, 100);
        data.Bonus.Set(1, 2, 3, 4, 5, 6);
        data.Bonus.Powers["Magnet"] = 2;
        data.Options.AudioEnabled = false;
        data.Options.ShowTutorials = false;
        data.Options.MusicVolume = 0;
        data.Options.Language = 0;
        return data;
    }

    static byte[] Save(GameData data)
    {
        MemoryStream stream = new MemoryStream();
        new JackSerializer().Serialize(stream, data);
        return stream.ToArray();
    }

    static GameData Load(byte[] bytes)
    {
        return (GameData)new JackSerializer().Deserialize(new MemoryStream(bytes), null, typeof(GameData));
    }

    [Fact]
    public void ResetClearsLevelsAndPointsAndHardResetAlsoStatistics()
    {
        GameData data = Played();
        // Reset empties levels and bonus points but keeps statistics (Jumps stays 5) and options;
        // HardReset then zeroes statistics while options still stay as set.
        data.Reset();
        Assert.Empty(data.Progress.Levels);
        Assert.Equal(0, data.Bonus.Points);
        Assert.Equal(0, data.Bonus.Running);
        Assert.Equal(5, data.Statistics.GetStat("Jumps"));
        Assert.False(data.Options.AudioEnabled);

        data.HardReset();
        Assert.Equal(0, data.Statistics.GetStat("Jumps"));
        Assert.False(data.Options.AudioEnabled);
    }

    [Fact]
    public void CompletingALevelUnlocksOnlyANewNextLevelAndKeepsTheBest()
    {
        GameData.GameProgress progress = new GameData.GameProgress();
        progress.SetOrCreateCurrentLevel("L1");
        // A level just created through SetOrCreateCurrentLevel is expected to start locked.
        Assert.True(progress.GetLevel("L1").Locked);

        bool updateGaragePoints;
        progress.SetCurrentLevelCompleted("L2", out updateGaragePoints, 500, 2);
        Assert.True(updateGaragePoints);
        Assert.False(progress.GetLevel("L2").Locked);
        Assert.Same(progress.GetLevel("L1"), progress.PreviousLevel);
        Assert.Same(progress.GetLevel("L2"), progress.CurrentLevel);

        // Replaying L1 when L2 already exists gives no garage-points update; the lower score 300
        // keeps the best of 500, while stars rise from 2 to 3 and difficulty 2 is stored.
        progress.SetOrCreateCurrentLevel("L1");
        progress.SetCurrentLevelCompleted("L2", out updateGaragePoints, 300, 3, 2);
        Assert.False(updateGaragePoints);
        GameData.GameLevel level = progress.GetLevel("L1");
        Assert.Equal(500, level.Score);
        Assert.Equal(3, level.Stars);
        Assert.Equal(2, level.Difficulty);
        Assert.Equal(3, level.TimePlayed);
    }

    [Fact]
    public void StatisticsCountFromTheBaseNamesAndTempStats()
    {
        GameData.GameStatistics statistics = new GameData.GameStatistics();
        statistics.IncreaseOrCreateStat("Custom", 2);
        // The Reset that follows is expected to drop "Custom", made by IncreaseOrCreateStat, while
        // "RageQuit" is still there to read.
        statistics.Reset();
        Assert.False(statistics.Stats.ContainsKey("Custom"));
        Assert.False(statistics.Achieved("RageQuit"));
        statistics.IncreaseStat("RageQuit", 3);
        statistics.DecreaseStat("RageQuit");
        // Three increases minus one decrease leaves 2.
        Assert.Equal(2, statistics.GetStat("RageQuit"));
        Assert.True(statistics.Achieved("RageQuit"));
        statistics.IncreaseOrCreateStat("Custom", 2);
        statistics.IncreaseOrCreateStat("Custom", 2);
        Assert.Equal(4, statistics.GetStat("Custom"));
        // Unlike IncreaseOrCreateStat, IncreaseStat on an unknown name throws.
        Assert.Throws<KeyNotFoundException>(() => statistics.IncreaseStat("Never"));

        statistics.IncreaseOrCreateTempStat("Combo");
        statistics.ResetTempStats();
        Assert.False(statistics.TempStats.ContainsKey("Combo"));
        statistics.IncreaseTempStat("Tricks", 2);
        Assert.Equal(2, statistics.GetTempStat("Tricks"));
    }

    [Fact]
    public void BonusPointsStopAtTheLimitAndOnlyHardResetClearsThem()
    {
        GameData.PlayerBonus bonus = new GameData.PlayerBonus();
        // 90 plus 20 would be 110, so the limit of 100 caps Points at 100.
        bonus.IncreasePoints(90, 100);
        bonus.IncreasePoints(20, 100);
        Assert.Equal(100, bonus.Points);

        bonus.Set(1, 2, 3, 4, 5, 6);
        bonus.Powers["Magnet"] = 2;
        // Reset clears Shield from Set but keeps both Points and the Magnet power.
        bonus.Reset();
        Assert.Equal(100, bonus.Points);
        Assert.Equal(0, bonus.Shield);
        Assert.Equal(2, bonus.Powers["Magnet"]);

        // HardReset(true) zeroes the points, and the Magnet entry is expected to remain with value
        // 0.
        bonus.HardReset(true);
        Assert.Equal(0, bonus.Points);
        Assert.Equal(0, bonus.Powers["Magnet"]);
    }

    [Fact]
    public void OptionsResetGivesTheValuesOfFreshOptions()
    {
        GameData.GameOptions options = new GameData.GameOptions();
        FieldInfo[] fields = typeof(GameData.GameOptions).GetFields();
        foreach (FieldInfo field in fields)
        {
            object value = field.GetValue(options);
            // Every public field gets a value unlike its default: bools are negated, floats become
            // 0.5 and anything else gets a boxed int 7, so a field of another type would make
            // SetValue throw.
            field.SetValue(options, value is bool ? !(bool)value : value is float ? (object)0.5f : 7);
        }
        options.Reset();
        GameData.GameOptions fresh = new GameData.GameOptions();
        foreach (FieldInfo field in fields)
            Assert.Equal(field.GetValue(fresh), field.GetValue(options));
    }

    [Fact]
    public void SaveAndLoadBringsBackThePlayedGameWhole()
    {
        GameData data = Played();
        byte[] saved = Save(data);
        GameData loaded = Load(saved);

        // Saving the loaded game must reproduce the same bytes, so nothing is lost in the round
        // trip.
        Assert.Equal(saved, Save(loaded));
        Assert.Equal("Jack", loaded.Name);
        Assert.Equal(data.Date, loaded.Date);
        Assert.False(loaded.Progress.GetLevel("L2").Locked);
        Assert.Equal(1200, loaded.Progress.GetLevel("L1").Score);
        // Rolls was never touched, yet it reads 0 after loading.
        Assert.Equal(0, loaded.Statistics.GetStat("Rolls"));
        Assert.Equal(2, loaded.Bonus.Powers["Magnet"]);
        Assert.False(loaded.Options.AudioEnabled);
        Assert.False(loaded.Options.ShowTutorials);
        Assert.Equal(0f, loaded.Options.MusicVolume);
        Assert.Equal(0, loaded.Options.Language);
    }

    [Fact]
    public void AnEmptySaveLoadsAsANewGame()
    {
        // A zero-length stream is expected to load as a new game named "New Game" with audio on.
        GameData loaded = Load(new byte[0]);
        Assert.Equal("New Game", loaded.Name);
        Assert.Empty(loaded.Progress.Levels);
        Assert.True(loaded.Options.AudioEnabled);
    }

    [Fact]
    public void ProtobufNetsOwnModelReadsTheSave()
    {
        // protobuf-net's static Serializer, with no JackSerializer involved, must read the bytes
        // JackSerializer wrote.
        GameData loaded = ProtoBuf.Serializer.Deserialize<GameData>(new MemoryStream(Save(Played())));
        Assert.False(loaded.Progress.GetLevel("L2").Locked);
        Assert.Equal(5, loaded.Statistics.GetStat("Jumps"));
        Assert.Equal(2, loaded.Bonus.Powers["Magnet"]);
        Assert.False(loaded.Options.ShowTutorials);
        Assert.Equal(0, loaded.Options.Language);
    }
}
