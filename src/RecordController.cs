using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

/// <summary>
/// Saves and loads games to Application.persistentDataPath/savedata&lt;slot&gt;.cg: all of
/// Informations and the game's fields of Controller, as JSON of their fields with shared objects
/// kept shared. Scene objects are not saved; the strategy map rebuilds them. The collections
/// unlocked across games keep their own file there, collection.cg.
/// </summary>
public static class RecordController
{
    /// <summary>
    /// What a save holds.
    /// </summary>
    private class Record
    {
        public Informations informations;
        public int playFaction;
        public int month;
        public int year;
        public int teachStep;
        public bool[] historyEvents;
    }

    /// <summary>
    /// What the collection file holds.
    /// </summary>
    private class Collection
    {
        public bool[] commanders;
        public bool[] events;
        public bool[] units;
    }

    private static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        ReferenceHandler = ReferenceHandler.Preserve,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
    };

    /// <summary>
    /// Every object is written as its fields, public or not, so that a loaded game is the saved
    /// one; engine objects and delegates are left out.
    /// </summary>
    private static void FieldsOnly(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object)
        {
            return;
        }
        Type type = info.Type;
        info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
        info.Properties.Clear();
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    continue;
                }
                FieldInfo f = field;
                JsonPropertyInfo property = info.CreateJsonPropertyInfo(f.FieldType, t.Name + "." + f.Name);
                property.Get = o => f.GetValue(o);
                property.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(property);
            }
        }
    }

    private static string SlotPath(int slot)
    {
        return Application.persistentDataPath + "/savedata" + slot + ".cg";
    }

    public static void SaveGame(int slot)
    {
        Record record = new Record
        {
            informations = Informations.Instance,
            playFaction = Controller.playFaction,
            month = Controller.month,
            year = Controller.Year,
            teachStep = Controller.teachStep,
            historyEvents = Controller.historyEvents,
        };
        File.WriteAllText(SlotPath(slot), JsonSerializer.Serialize(record, options));
    }

    public static void LoadGame(int slot)
    {
        Record record = JsonSerializer.Deserialize<Record>(File.ReadAllText(SlotPath(slot)), options);
        Informations.Instance = record.informations;
        Controller.playFaction = record.playFaction;
        Controller.month = record.month;
        Controller.Year = record.year;
        Controller.teachStep = record.teachStep;
        Controller.historyEvents = record.historyEvents;
    }

    private static string CollectionPath()
    {
        return Application.persistentDataPath + "/collection.cg";
    }

    /// <summary>
    /// Reads the collections unlocked in earlier games, if any.
    /// </summary>
    public static void LoadCollections()
    {
        if (!File.Exists(CollectionPath()))
        {
            return;
        }
        Collection c = JsonSerializer.Deserialize<Collection>(File.ReadAllText(CollectionPath()), options);
        Controller.commanderCollections = c.commanders;
        Controller.eventCollections = c.events;
        Controller.unitCollections = c.units;
    }

    private static void SaveCollections()
    {
        Collection c = new Collection
        {
            commanders = Controller.commanderCollections,
            events = Controller.eventCollections,
            units = Controller.unitCollections,
        };
        File.WriteAllText(CollectionPath(), JsonSerializer.Serialize(c, options));
    }

    public static void GainCommanderCollection(int index)
    {
        Controller.commanderCollections[index] = true;
        SaveCollections();
    }

    public static void GainEventCollection(int index)
    {
        Controller.eventCollections[index] = true;
        SaveCollections();
    }

    public static void GainUnitCollection(int index)
    {
        Controller.unitCollections[index] = true;
        SaveCollections();
    }
}
