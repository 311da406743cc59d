// Stand-in for the host framework's context, dictionaries, XML helpers and plug-in view model (PELVORIO.Framework).
using PELVORIO.Wpf.Core.Sdk;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace PELVORIO.Framework
{
    public static class PelvorioContext
    {
        /// <summary>
        /// Set by the host at start-up.
        /// </summary>
        public static ApiHandler ApiHandler { get; set; }

        public static UfcDictionary UfcDic { get; } = new UfcDictionary();

        public static UfcBusinessFlag UfcBizFlag { get; } = new UfcBusinessFlag();
    }

    /// <summary>
    /// The system dictionaries, read from the back end's dict rows.
    /// </summary>
    public class UfcDictionary
    {
        public IList<SysDictionary> GetSysDictionaryByDictEntry(string entry)
        {
            return GetSysDictionaryByDictEntry(entry, null);
        }

        public IList<SysDictionary> GetSysDictionaryByDictEntry(string entry, string subEntry)
        {
            return PelvorioContext.ApiHandler.Select("dict", "dict_entry", entry, "sub_entry", subEntry)
                .Select(row => new SysDictionary { SubEntry = row["sub_entry"], DictPrompt = row["dict_prompt"] }).ToList();
        }
    }

    public class SysDictionary
    {
        public string SubEntry { get; set; }

        public string DictPrompt { get; set; }
    }

    /// <summary>
    /// The business flag names, read from the back end's bizflag rows.
    /// </summary>
    public class UfcBusinessFlag
    {
        public IList<BusinessInfo> GetBusinessInfoByFlag(int flag)
        {
            return PelvorioContext.ApiHandler.Select("bizflag", "business_flag", flag.ToString())
                .Select(row => new BusinessInfo { Flag = flag, Name = row["business_name"] }).ToList();
        }
    }

    public class BusinessInfo
    {
        public int Flag { get; set; }

        public string Name { get; set; }
    }

    public static class Utility
    {
        /// <summary>
        /// False when the file is missing or cannot be read as a T.
        /// </summary>
        public static bool TryXml2Model<T>(string path, out T model)
        {
            model = default(T);
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    model = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static void Model2Xml<T>(string path, T model)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, model);
            }
        }
    }
}

namespace PELVORIO.Framework.Core.Plugin
{
    /// <summary>
    /// Base of a host page's view model; values set through SetValue are kept by property name.
    /// </summary>
    public class UfcViewModel : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        public int MenuId { get; set; }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected T GetValue<T>(Expression<Func<T>> property)
        {
            return values.TryGetValue(NameOf(property), out object value) ? (T)value : default(T);
        }

        protected void SetValue<T>(Expression<Func<T>> property, T value)
        {
            values[NameOf(property)] = value;
            OnPropertyChanged(NameOf(property));
        }

        private static string NameOf<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
