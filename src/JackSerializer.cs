/*
 * Writes and reads a save-game object tree in the protobuf wire format by hand through
 * protobuf-net's TypeModel. The tree is GameData with its progress, bonus, statistics and options
 * children, the levels they hold, and string-keyed map entries. GetKeyImpl turns a type into its
 * index in knownTypes, and Serialize and Deserialize switch on that index to a typed Write or
 * Read. Each Write emits its fields through shared helpers that wrap children as length-prefixed
 * sub-items. Each Read loops over field headers, creates its instance lazily with Create, merges
 * children and maps into existing ones, and skips unknown fields. Dictionaries travel as repeated
 * pair sub-items under one field number.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using RentaVia;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed class JackSerializer : TypeModel
{
    #region [-Data-]
    /// <summary>
    /// The position of each type in this array is its key, so both switches below depend on this
    /// exact order, and a type added in the middle shifts every key after it.
    /// </summary>
    private readonly Type[] knownTypes;
    #endregion

    #region [-Constructor-]
    public JackSerializer()
    {
        // Keys run 0 to 7 in this order, for example GameData.GameLevel is 5 and
        // KeyValuePair<string, int> is 7, matching the case labels in Serialize and Deserialize.
        knownTypes = new Type[]
        {
            typeof(GameData),
            typeof(GameData.GameProgress),
            typeof(GameData.GameStatistics),
            typeof(GameData.GameOptions),
            typeof(GameData.PlayerBonus),
            typeof(GameData.GameLevel),
            typeof(KeyValuePair<string, GameData.GameLevel>),
            typeof(KeyValuePair<string, int>)
        };
    }
    #endregion

    #region [-TypeModel-]
    protected override int GetKeyImpl(Type key)
    {
        // IndexOf on an array compares types for equality, so a type not in the list, a subclass
        // included, gets -1.
        return ((IList)knownTypes).IndexOf(key);
    }

    /// <summary>
    /// The key chooses the cast, so a value whose type does not match its key throws
    /// InvalidCastException, and cases 6 and 7 unbox a pair struct. A key outside 0 to 7 writes
    /// nothing.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        switch (key)
        {
            case 0:
                Write((GameData)value, dest);
                return;
            case 1:
                Write((GameData.GameProgress)value, dest);
                return;
            case 2:
                Write((GameData.GameStatistics)value, dest);
                return;
            case 3:
                Write((GameData.GameOptions)value, dest);
                return;
            case 4:
                Write((GameData.PlayerBonus)value, dest);
                return;
            case 5:
                Write((GameData.GameLevel)value, dest);
                return;
            case 6:
                Write((KeyValuePair<string, GameData.GameLevel>)value, dest);
                return;
            case 7:
                Write((KeyValuePair<string, int>)value, dest);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// The value is the instance to merge into, or null when none exists yet, and the result is the
    /// filled instance. An unknown key gives null. Pair keys go through helper methods because a
    /// null value cannot be unboxed straight to a struct.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source)
    {
        switch (key)
        {
            case 0:
                return Read((GameData)value, source);
            case 1:
                return Read((GameData.GameProgress)value, source);
            case 2:
                return Read((GameData.GameStatistics)value, source);
            case 3:
                return Read((GameData.GameOptions)value, source);
            case 4:
                return Read((GameData.PlayerBonus)value, source);
            case 5:
                return Read((GameData.GameLevel)value, source);
            case 6:
                return ReadLevelPair(value, source);
            case 7:
                return ReadStatPair(value, source);
            default:
                return null;
        }
    }

    /// <summary>
    /// A null value becomes the default pair, with a null key and a null level, so Read starts from
    /// nothing. The filled pair is returned boxed.
    /// </summary>
    internal static object ReadLevelPair(object value, ProtoReader reader)
    {
        KeyValuePair<string, GameData.GameLevel> pair = value != null
            ? (KeyValuePair<string, GameData.GameLevel>)value
            : default(KeyValuePair<string, GameData.GameLevel>);
        return Read(pair, reader);
    }

    /// <summary>
    /// As with level pairs, a null value starts from the default pair, here with a null key and 0.
    /// </summary>
    internal static object ReadStatPair(object value, ProtoReader reader)
    {
        KeyValuePair<string, int> pair = value != null
            ? (KeyValuePair<string, int>)value
            : default(KeyValuePair<string, int>);
        return Read(pair, reader);
    }
    #endregion

    #region [-GameData-]
    /// <summary>
    /// Fields are written in ascending number, and the helpers leave out null ones. The value must
    /// not be null, because CheckType reads its type.
    /// </summary>
    private static void Write(GameData value, ProtoWriter writer)
    {
        // CheckType throws for a subclass instance, because the fields written below describe
        // GameData itself.
        CheckType(typeof(GameData), value);
        WriteObject<GameData.GameProgress>(1, value.Progress, writer, Write);
        WriteObject<GameData.PlayerBonus>(2, value.Bonus, writer, Write);
        WriteObject<GameData.GameStatistics>(3, value.Statistics, writer, Write);
        WriteObject<GameData.GameOptions>(4, value.Options, writer, Write);
        WriteStringField(5, value.Name, writer);
        // The header has to come before the value, and its wire type is what
        // BclHelpers.WriteDateTime encodes the date under.
        ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
        BclHelpers.WriteDateTime(value.Date, writer);
    }

    private static GameData Read(GameData value, ProtoReader reader)
    {
        int field;
        // ReadFieldHeader gives 0 at the end of the message or of the current sub-item, which ends
        // the loop.
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            // The instance is made only once a field arrives, and after that Create hands the same
            // object back on each pass.
            value = Create(value, reader);
            switch (field)
            {
                case 1:
                    // The current Progress is passed in, so the incoming fields merge into it, and
                    // when it is null the nested Read creates a new one.
                    GameData.GameProgress progress = ReadObject<GameData.GameProgress>(value.Progress, reader, Read);
                    if (progress != null)
                        value.Progress = progress;
                    break;
                case 2:
                    GameData.PlayerBonus bonus = ReadObject<GameData.PlayerBonus>(value.Bonus, reader, Read);
                    if (bonus != null)
                        value.Bonus = bonus;
                    break;
                case 3:
                    GameData.GameStatistics statistics = ReadObject<GameData.GameStatistics>(value.Statistics, reader, Read);
                    if (statistics != null)
                        value.Statistics = statistics;
                    break;
                case 4:
                    GameData.GameOptions options = ReadObject<GameData.GameOptions>(value.Options, reader, Read);
                    if (options != null)
                        value.Options = options;
                    break;
                case 5:
                    string name = reader.ReadString();
                    if (name != null)
                        value.Name = name;
                    break;
                // If field 6 is absent, Date keeps the DateTime.Now value set when the instance
                // was constructed.
                case 6:
                    // If field 6 appears more than once, the last date read wins.
                    value.Date = BclHelpers.ReadDateTime(reader);
                    break;
                default:
                    reader.SkipField();
                    break;
            }
        }
        // Called again after the loop so a message with no fields still yields a new instance
        // rather than null.
        return Create(value, reader);
    }
    #endregion

    #region [-GameProgress-]
    private static void Write(GameData.GameProgress value, ProtoWriter writer)
    {
        CheckType(typeof(GameData.GameProgress), value);
        // A null Levels map and an empty one both write nothing, so both load back as an empty
        // map on a new instance.
        WriteMap<GameData.GameLevel>(1, value.Levels, writer, Write);
        // A level that is also in the Levels map is written again here as its own sub-item, once
        // for each place it appears.
        WriteObject<GameData.GameLevel>(2, value.PreviousLevel, writer, Write);
        WriteObject<GameData.GameLevel>(3, value.CurrentLevel, writer, Write);
    }

    private static GameData.GameProgress Read(GameData.GameProgress value, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            value = Create(value, reader);
            switch (field)
            {
                case 1:
                    // ReadMap adds to an existing map and returns null, so the assignment happens
                    // only when a new dictionary was made.
                    Dictionary<string, GameData.GameLevel> levels = ReadMap<GameData.GameLevel>(value.Levels, reader, Read);
                    if (levels != null)
                        value.Levels = levels;
                    break;
                case 2:
                    GameData.GameLevel previous = ReadObject<GameData.GameLevel>(value.PreviousLevel, reader, Read);
                    if (previous != null)
                        value.PreviousLevel = previous;
                    break;
                case 3:
                    GameData.GameLevel current = ReadObject<GameData.GameLevel>(value.CurrentLevel, reader, Read);
                    if (current != null)
                        value.CurrentLevel = current;
                    break;
                default:
                    reader.SkipField();
                    break;
            }
        }
        return Create(value, reader);
    }
    #endregion

    #region [-GameStatistics-]
    private static void Write(GameData.GameStatistics value, ProtoWriter writer)
    {
        CheckType(typeof(GameData.GameStatistics), value);
        // Stats and TempStats each become a run of pair sub-items under their own field number, 1
        // and 2.
        WriteMap<int>(1, value.Stats, writer, Write);
        WriteMap<int>(2, value.TempStats, writer, Write);
    }

    private static GameData.GameStatistics Read(GameData.GameStatistics value, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            value = Create(value, reader);
            switch (field)
            {
                case 1:
                    Dictionary<string, int> stats = ReadMap<int>(value.Stats, reader, Read);
                    if (stats != null)
                        value.Stats = stats;
                    break;
                case 2:
                    Dictionary<string, int> tempStats = ReadMap<int>(value.TempStats, reader, Read);
                    if (tempStats != null)
                        value.TempStats = tempStats;
                    break;
                default:
                    reader.SkipField();
                    break;
            }
        }
        return Create(value, reader);
    }
    #endregion

    #region [-GameOptions-]
    /// <summary>
    /// Every field is written, zero, false and 0f included, so on load none falls back to its class
    /// initializer. For example, ShowTutorials false stays false.
    /// </summary>
    private static void Write(GameData.GameOptions value, ProtoWriter writer)
    {
        CheckType(typeof(GameData.GameOptions), value);
        WriteInt32Field(1, value.GraphicQuality, writer);
        WriteBooleanField(2, value.AudioEnabled, writer);
        // Floats use Fixed32, which matches reader.ReadSingle on the other side.
        WriteSingleField(3, value.AudioVolume, writer);
        WriteBooleanField(4, value.MusicEnabled, writer);
        WriteSingleField(5, value.MusicVolume, writer);
        WriteInt32Field(6, value.Resolution, writer);
        WriteBooleanField(7, value.ShowTutorials, writer);
        WriteBooleanField(8, value.UseGamecenter, writer);
        WriteInt32Field(9, value.Difficulty, writer);
        WriteBooleanField(10, value.RandomizeTraps, writer);
        WriteInt32Field(11, value.OpacityGUI, writer);
        WriteBooleanField(12, value.HideTopGUI, writer);
        WriteInt32Field(13, value.FPS, writer);
        WriteInt32Field(14, value.Language, writer);
    }

    private static GameData.GameOptions Read(GameData.GameOptions value, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            value = Create(value, reader);
            switch (field)
            {
                // Each read must match the wire type its field was written with: Variant for ints
                // and bools and Fixed32 for floats. Changing one side alone breaks loading of that
                // field.
                case 1: value.GraphicQuality = reader.ReadInt32(); break;
                case 2: value.AudioEnabled = reader.ReadBoolean(); break;
                case 3: value.AudioVolume = reader.ReadSingle(); break;
                case 4: value.MusicEnabled = reader.ReadBoolean(); break;
                case 5: value.MusicVolume = reader.ReadSingle(); break;
                case 6: value.Resolution = reader.ReadInt32(); break;
                case 7: value.ShowTutorials = reader.ReadBoolean(); break;
                case 8: value.UseGamecenter = reader.ReadBoolean(); break;
                case 9: value.Difficulty = reader.ReadInt32(); break;
                case 10: value.RandomizeTraps = reader.ReadBoolean(); break;
                case 11: value.OpacityGUI = reader.ReadInt32(); break;
                case 12: value.HideTopGUI = reader.ReadBoolean(); break;
                case 13: value.FPS = reader.ReadInt32(); break;
                case 14: value.Language = reader.ReadInt32(); break;
                default: reader.SkipField(); break;
            }
        }
        return Create(value, reader);
    }
    #endregion

    #region [-PlayerBonus-]
    private static void Write(GameData.PlayerBonus value, ProtoWriter writer)
    {
        CheckType(typeof(GameData.PlayerBonus), value);
        WriteInt32Field(1, value.Points, writer);
        WriteInt32Field(2, value.Running, writer);
        WriteInt32Field(3, value.Rolling, writer);
        WriteInt32Field(4, value.Jumping, writer);
        WriteInt32Field(5, value.Bullet, writer);
        WriteInt32Field(6, value.Quickness, writer);
        WriteInt32Field(7, value.Shield, writer);
        // Powers uses the same pair encoding as the statistics maps, under field 8.
        WriteMap<int>(8, value.Powers, writer, Write);
    }

    private static GameData.PlayerBonus Read(GameData.PlayerBonus value, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            value = Create(value, reader);
            switch (field)
            {
                case 1: value.Points = reader.ReadInt32(); break;
                case 2: value.Running = reader.ReadInt32(); break;
                case 3: value.Rolling = reader.ReadInt32(); break;
                case 4: value.Jumping = reader.ReadInt32(); break;
                case 5: value.Bullet = reader.ReadInt32(); break;
                case 6: value.Quickness = reader.ReadInt32(); break;
                case 7: value.Shield = reader.ReadInt32(); break;
                case 8:
                    // New entries are added to an existing Powers map, so a key already in it
                    // makes Add throw.
                    Dictionary<string, int> powers = ReadMap<int>(value.Powers, reader, Read);
                    if (powers != null)
                        value.Powers = powers;
                    break;
                default:
                    reader.SkipField();
                    break;
            }
        }
        return Create(value, reader);
    }
    #endregion

    #region [-GameLevel-]
    private static void Write(GameData.GameLevel value, ProtoWriter writer)
    {
        CheckType(typeof(GameData.GameLevel), value);
        // A null Name writes nothing, so on load the level keeps whatever Name it already had.
        WriteStringField(1, value.Name, writer);
        WriteInt32Field(2, value.Score, writer);
        WriteInt32Field(3, value.Stars, writer);
        WriteBooleanField(4, value.Locked, writer);
        WriteInt32Field(5, value.TimePlayed, writer);
        WriteInt32Field(6, value.Difficulty, writer);
        WriteBooleanField(7, value.Hardcore, writer);
    }

    private static GameData.GameLevel Read(GameData.GameLevel value, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            value = Create(value, reader);
            switch (field)
            {
                case 1:
                    string name = reader.ReadString();
                    if (name != null)
                        value.Name = name;
                    break;
                case 2: value.Score = reader.ReadInt32(); break;
                case 3: value.Stars = reader.ReadInt32(); break;
                case 4: value.Locked = reader.ReadBoolean(); break;
                case 5: value.TimePlayed = reader.ReadInt32(); break;
                case 6: value.Difficulty = reader.ReadInt32(); break;
                case 7: value.Hardcore = reader.ReadBoolean(); break;
                default: reader.SkipField(); break;
            }
        }
        return Create(value, reader);
    }
    #endregion

    #region [-Pairs-]
    /// <summary>
    /// The key is field 1 and the level is a nested sub-item in field 2. A null key or a null level
    /// leaves that field out.
    /// </summary>
    private static void Write(KeyValuePair<string, GameData.GameLevel> pair, ProtoWriter writer)
    {
        WriteStringField(1, pair.Key, writer);
        WriteObject<GameData.GameLevel>(2, pair.Value, writer, Write);
    }

    /// <summary>
    /// Reading starts from the pair given, so a missing field keeps its starting part. Coming from
    /// ReadMap that start is the default pair, which makes a missing key null and a missing level
    /// null.
    /// </summary>
    private static KeyValuePair<string, GameData.GameLevel> Read(KeyValuePair<string, GameData.GameLevel> pair, ProtoReader reader)
    {
        string key = pair.Key;
        GameData.GameLevel level = pair.Value;
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
                case 1:
                    string readKey = reader.ReadString();
                    if (readKey != null)
                        key = readKey;
                    break;
                case 2:
                    // The current level is passed in so fields merge into it, and when it is null
                    // the nested Read creates a new GameLevel.
                    GameData.GameLevel readLevel = ReadObject<GameData.GameLevel>(level, reader, Read);
                    if (readLevel != null)
                        level = readLevel;
                    break;
                default:
                    reader.SkipField();
                    break;
            }
        }
        // KeyValuePair cannot be changed after construction, so the result is built from the local
        // copies.
        return new KeyValuePair<string, GameData.GameLevel>(key, level);
    }

    /// <summary>
    /// The number is written even when zero, so a zero entry keeps its key and value on reload. A
    /// null key is left out.
    /// </summary>
    private static void Write(KeyValuePair<string, int> pair, ProtoWriter writer)
    {
        WriteStringField(1, pair.Key, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
        ProtoWriter.WriteInt32(pair.Value, writer);
    }

    private static KeyValuePair<string, int> Read(KeyValuePair<string, int> pair, ProtoReader reader)
    {
        string key = pair.Key;
        // If field 2 never arrives, the number stays at its starting value, 0 for a pair coming
        // from ReadMap.
        int number = pair.Value;
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
                case 1:
                    string readKey = reader.ReadString();
                    if (readKey != null)
                        key = readKey;
                    break;
                case 2:
                    // A repeated field 2 overwrites the earlier number.
                    number = reader.ReadInt32();
                    break;
                default:
                    reader.SkipField();
                    break;
            }
        }
        return new KeyValuePair<string, int>(key, number);
    }
    #endregion

    #region [-Helpers-]
    private static void CheckType(Type expected, object value)
    {
        // Requires an exact type match, so an instance of a subclass goes to
        // ThrowUnexpectedSubtype. A null value fails earlier, at GetType.
        if (value.GetType() != expected)
            ThrowUnexpectedSubtype(expected, value.GetType());
    }

    /// <summary>
    /// Used only on the read side. An existing instance comes back unchanged, and a new one is
    /// built through the class's parameterless constructor.
    /// </summary>
    private static T Create<T>(T value, ProtoReader reader) where T : class, new()
    {
        if (value == null)
        {
            value = new T();
            // Registers the new instance with the reader straight after it is built, before any
            // field is stored into it.
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }

    /// <summary>
    /// Written whatever the value, zero included: a missing field would read as the class
    /// initializer on a new instance, not as zero.
    /// </summary>
    private static void WriteInt32Field(int field, int value, ProtoWriter writer)
    {
        // Variant encoding makes small numbers short and negative numbers long: 5 takes one byte
        // after the header, and -1 takes ten.
        ProtoWriter.WriteFieldHeader(field, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value, writer);
    }

    /// <summary>
    /// False is written too, so a field whose initializer is true keeps false on reload.
    /// </summary>
    private static void WriteBooleanField(int field, bool value, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(field, WireType.Variant, writer);
        ProtoWriter.WriteBoolean(value, writer);
    }

    /// <summary>
    /// Every value is written, 0f, -0f and NaN included.
    /// </summary>
    private static void WriteSingleField(int field, float value, ProtoWriter writer)
    {
        // Fixed32 always takes four bytes after the header, whatever the value.
        ProtoWriter.WriteFieldHeader(field, WireType.Fixed32, writer);
        ProtoWriter.WriteSingle(value, writer);
    }

    private static void WriteStringField(int field, string value, ProtoWriter writer)
    {
        // With no header and no value written, the reader never sees the field, and the target
        // keeps its current value.
        if (value == null)
            return;
        ProtoWriter.WriteFieldHeader(field, WireType.String, writer);
        ProtoWriter.WriteString(value, writer);
    }

    private static void WriteObject<T>(int field, T item, ProtoWriter writer, Action<T, ProtoWriter> write) where T : class
    {
        if (item == null)
            return;
        // StartSubItem length-prefixes everything the child writes. EndSubItem must get the same
        // token after the child's fields so nested children close in order.
        ProtoWriter.WriteFieldHeader(field, WireType.String, writer);
        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
        write(item, writer);
        ProtoWriter.EndSubItem(token, writer);
    }

    private static void WriteMap<TValue>(int field, Dictionary<string, TValue> map, ProtoWriter writer, Action<KeyValuePair<string, TValue>, ProtoWriter> writePair)
    {
        if (map == null)
            return;
        // Each entry is its own occurrence of the same field number, so a map with three entries
        // writes that number three times, in the dictionary's enumeration order.
        foreach (KeyValuePair<string, TValue> pair in map)
        {
            ProtoWriter.WriteFieldHeader(field, WireType.String, writer);
            // Pairs are value types, so no instance is passed for the sub-item.
            SubItemToken token = ProtoWriter.StartSubItem(null, writer);
            writePair(pair, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }

    private static T ReadObject<T>(T current, ProtoReader reader, Func<T, ProtoReader, T> read) where T : class
    {
        // StartSubItem bounds the reader to the child's length, so the child's Read loop stops at
        // its own end, and EndSubItem returns to the parent.
        SubItemToken token = ProtoReader.StartSubItem(reader);
        T result = read(current, reader);
        ProtoReader.EndSubItem(token, reader);
        return result;
    }

    /// Returns the map to store, or null when the existing map was filled in place.
    private static Dictionary<string, TValue> ReadMap<TValue>(Dictionary<string, TValue> map, ProtoReader reader, Func<KeyValuePair<string, TValue>, ProtoReader, KeyValuePair<string, TValue>> readPair)
    {
        // Filling the existing map keeps entries it already held and adds the loaded ones.
        Dictionary<string, TValue> target = map ?? new Dictionary<string, TValue>();
        // The first entry's header has already been read by the caller. Its number is kept so
        // TryReadFieldHeader takes only the following entries with that number. For example, with
        // three Stats entries followed by a TempStats entry, this reads three and leaves field 2
        // for the caller's loop.
        int fieldNumber = reader.FieldNumber;
        do
        {
            SubItemToken token = ProtoReader.StartSubItem(reader);
            KeyValuePair<string, TValue> pair = readPair(default(KeyValuePair<string, TValue>), reader);
            ProtoReader.EndSubItem(token, reader);
            // Add throws when a key is already in the map, one held before the load included, and
            // when a pair was read without a key.
            target.Add(pair.Key, pair.Value);
        } while (reader.TryReadFieldHeader(fieldNumber));
        return target == map ? null : target;
    }
    #endregion
}
