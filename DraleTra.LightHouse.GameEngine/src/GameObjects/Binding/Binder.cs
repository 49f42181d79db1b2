/*
 * Links a game value to a UI element through data binding. The Binder exposes a Value property
 * that a Binding reads, and a caller-supplied updater, run by CheckForUpdate, copies game state
 * into Value. Each Value assignment raises PropertyChanged for "Value", which makes the bound
 * element refresh. The CreateBinding overloads register the binder with a SimpleObject or with
 * GameManager.Current.GameBinders, then bind the target property described by BindingInfo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Data;
using System.ComponentModel;

namespace DraleTra.LightHouse.GameEngine.GameObjects.Binding
{
    public class Binder : INotifyPropertyChanged, IDisposable
    {
        public delegate void PropertyUpdater(Binder binder);
        public BindingInfo BindingInfo;
        
        private PropertyUpdater updater;
        private object boundValue;
        public object Value { get { return this.boundValue; }
            // Notifies on every assignment, even an unchanged one, so updaters compare values
            // before setting.
            set { this.boundValue = value; this.OnPropertyChanged(); }
        }
        public object BoundObject { get; private set; }
        
        public Binder(PropertyUpdater updater, object boundObject, object initialValue)
        {
            this.updater = updater;
            this.BoundObject = boundObject;
            this.Value = initialValue;
            // BindingInfo must be assigned before any CreateBinding call, because that call
            // dereferences it.
            this.BindingInfo = null;
        }
        public void CheckForUpdate()
        {
            // The updater receives this binder and reads BoundObject and Value through it.
            updater(this);
        }
        #region Notify Property Change Stuff
        protected void OnPropertyChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        public void CreateBinding(SimpleObject sobj, BindingMode mode, IValueConverter converter)
        {
            sobj.Binders.Add(this);
            this.CreateBinding(mode,converter);
        }
        public void CreateGameBinding(BindingMode mode, IValueConverter converter)
        {
            GameManager.Current.GameBinders.Add(this);
            this.CreateBinding(mode, converter);
        }

        public void CreateBinding(BindingMode mode, IValueConverter converter)
        {
            System.Windows.Data.Binding b = new System.Windows.Data.Binding();
            b.Source = this;
            b.Path = new PropertyPath("Value");
            b.Mode = mode;
            // Without a converter, Value reaches the target unchanged.
            if (converter != null)
                b.Converter = converter;
            BindingInfo.BoundTo.SetBinding(BindingInfo.BoundToProperty, b);
        }
        #region IDisposable Members

        public void Dispose()
        {
            if (this.BindingInfo != null)
            {
                this.BindingInfo.Clear();
                this.BindingInfo = null;
            }
            this.PropertyChanged = null;
            // After Dispose the updater is null, so CheckForUpdate must not be called again.
            this.updater = null;
            this.BoundObject = null;
            this.boundValue = null;
        }

        #endregion
    }
}
