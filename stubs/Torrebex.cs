// Stand-in for the communication and WPF toolkit libraries: T2 packer and unpacker, commands, dialogs (TORREBEX.*).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace TORREBEX.Communication
{
    public interface IT2Packer : IDisposable
    {
        void BeginPack();

        void EndPack();

        byte[] PackerBuffer { get; }

        void AddField(string name, sbyte type, string value);

        void AddField(string name, sbyte type, int value);

        void AddField(string name, sbyte type, int length, byte[] raw);
    }

    public interface IT2UnPacker
    {
        string GetStr(string name);

        int GetInt(string name);

        int GetInt(string name, int defaultValue);

        double GetDouble(string name);

        char GetChar(string name);

        char GetChar(string name, char defaultValue);
    }

    /// <summary>
    /// Packs named fields into a buffer: a count, then name, type and value of each field
    /// (raw fields as length and bytes).
    /// </summary>
    public class T2Packer : IT2Packer
    {
        private MemoryStream stream;
        private BinaryWriter writer;
        private int count;

        public byte[] PackerBuffer { get; private set; }

        public void BeginPack()
        {
            stream = new MemoryStream();
            writer = new BinaryWriter(stream, Encoding.UTF8);
            writer.Write(0);
            count = 0;
        }

        public void AddField(string name, sbyte type, string value)
        {
            writer.Write(name);
            writer.Write(type);
            writer.Write(value ?? "");
            count++;
        }

        public void AddField(string name, sbyte type, int value)
        {
            AddField(name, type, value.ToString(CultureInfo.InvariantCulture));
        }

        public void AddField(string name, sbyte type, int length, byte[] raw)
        {
            writer.Write(name);
            writer.Write(type);
            writer.Write(length);
            writer.Write(raw, 0, length);
            count++;
        }

        public void EndPack()
        {
            stream.Position = 0;
            writer.Write(count);
            writer.Flush();
            PackerBuffer = stream.ToArray();
        }

        public void Dispose()
        {
            writer?.Dispose();
        }
    }

    /// <summary>
    /// Reads the fields of one row: a packed buffer (raw fields as base64 text) or an answer row.
    /// </summary>
    public class T2UnPacker : IT2UnPacker
    {
        internal T2UnPacker(IEnumerable<KeyValuePair<string, string>> row)
        {
            Fields = row.ToList();
        }

        internal T2UnPacker(byte[] buffer)
        {
            Fields = new List<KeyValuePair<string, string>>();
            using (var reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8))
            {
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    string name = reader.ReadString();
                    string value = reader.ReadSByte() == 'R' ? Convert.ToBase64String(reader.ReadBytes(reader.ReadInt32())) : reader.ReadString();
                    Fields.Add(new KeyValuePair<string, string>(name, value));
                }
            }
        }

        internal List<KeyValuePair<string, string>> Fields { get; }

        public string GetStr(string name)
        {
            return Value(name) ?? "";
        }

        public int GetInt(string name)
        {
            return GetInt(name, 0);
        }

        public int GetInt(string name, int defaultValue)
        {
            return int.TryParse(Value(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }

        public double GetDouble(string name)
        {
            return double.TryParse(Value(name), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;
        }

        public char GetChar(string name)
        {
            return GetChar(name, '\0');
        }

        public char GetChar(string name, char defaultValue)
        {
            string value = Value(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value[0];
        }

        private string Value(string name)
        {
            return Fields.LastOrDefault(f => f.Key == name).Value;
        }
    }
}

namespace TORREBEX.WPF.Core
{
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute) : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return canExecute?.Invoke() ?? true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}

namespace TORREBEX.WPF.Controls
{
    /// <summary>
    /// A dialog window that closes itself with the DialogResult its DataContext sets.
    /// </summary>
    public class HsWindow : Window
    {
        public HsWindow()
        {
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is INotifyPropertyChanged model)
                {
                    model.PropertyChanged += (o, args) =>
                    {
                        if (args.PropertyName == "DialogResult")
                        {
                            DialogResult = (bool?)o.GetType().GetProperty("DialogResult").GetValue(o);
                        }
                    };
                }
            };
        }
    }

    public static class HsMessageBox
    {
        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(owner, text, caption, button, image, defaultResult);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, bool topmost)
        {
            return MessageBox.Show(text, caption, button);
        }

        public static MessageBoxResult ShowException(Window owner, string text, string detail, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return ShowException(owner, text, detail, caption, button, image, MessageBoxResult.None);
        }

        public static MessageBoxResult ShowException(Window owner, string text, string detail, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(owner, text + "\n\n" + detail, caption, button, image, defaultResult);
        }
    }
}
