using System;
using System.IO;
using RentaVia;

// Loads the save in FILE (or starts a new game), plays one level, saves and prints the progress.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- FILE");
            return 2;
        }
        string file = args[0];
        JackSerializer serializer = new JackSerializer();
        GameData data;
        if (File.Exists(file))
        {
            using (FileStream stream = File.OpenRead(file))
                data = (GameData)serializer.Deserialize(stream, null, typeof(GameData));
        }
        else
        {
            data = new GameData();
            data.HardReset();
        }

        // After a load CurrentLevel is its own copy: this points it back at the entry in Levels.
        string level = data.Progress.CurrentLevel != null ? data.Progress.CurrentLevel.Name : "Level1";
        data.Progress.SetOrCreateCurrentLevel(level);
        bool updateGaragePoints;
        data.Progress.SetCurrentLevelCompleted("Level" + (data.Progress.Levels.Count + 1), out updateGaragePoints, 1200, 3);
        data.Statistics.IncreaseStat("Jumps", 12);
        data.Statistics.IncreaseStat("GameCompleted");
        if (updateGaragePoints)
            data.Bonus.IncreasePoints(50, 500);

        using (FileStream stream = File.Create(file))
            serializer.Serialize(stream, data);

        Console.WriteLine(data.Name);
        foreach (GameData.GameLevel each in data.Progress.Levels.Values)
            Console.WriteLine("{0}: score {1}, stars {2}, locked {3}", each.Name, each.Score, each.Stars, each.Locked);
        Console.WriteLine("Bonus points: {0}", data.Bonus.Points);
        Console.WriteLine("Jumps: {0}, GameCompleted: {1}", data.Statistics.GetStat("Jumps"), data.Statistics.GetStat("GameCompleted"));
        return 0;
    }
}
