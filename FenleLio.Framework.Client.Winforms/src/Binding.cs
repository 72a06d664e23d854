/*
 * Extends Windows Forms data binding so that, after the standard formatting or parsing, the bound
 * property's own TypeConverter gets a chance to convert the value. OnFormat converts the
 * data-source value toward the control's desired type, and OnParse converts the control's value
 * back. Both look up the property descriptor by the binding field name on each call. A private
 * descriptor context hands the converter the property descriptor and the data-source instance,
 * which converters can read through ITypeDescriptorContext.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace FenleLio.Framework.Client.Winforms
{
    public class Binding : System.Windows.Forms.Binding
    {
        public Binding(string propertyName, object dataSource, string dataMember):
        base(propertyName, dataSource, dataMember)
        {
        }

        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled):
        base(propertyName, dataSource, dataMember, formattingEnabled)
        {
        }

        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode):
        base(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode)
        {        
        }

        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, object nullValue):
        base(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, nullValue)
        {        
        }

        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, object nullValue, string formatString):
        base(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, nullValue, formatString)
        {        
        }

        public Binding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode, object nullValue, string formatString, IFormatProvider formatInfo):
        base(propertyName, dataSource, dataMember, formattingEnabled, dataSourceUpdateMode, nullValue, formatString, formatInfo)
        {        
        }

        protected override void OnFormat(ConvertEventArgs cevent)
        {
            // The base formatting runs first, so the converter receives the value as the base
            // class left it, and its result replaces that value.
            base.OnFormat (cevent);
            // Use a custom type converter if there is one
            PropertyDescriptor pd = TypeDescriptor.GetProperties(DataSource)[BindingMemberInfo.BindingField];
            TypeConverter tc = pd != null ? pd.Converter : null;
            if (tc != null && tc.CanConvertTo(new TypeDescriptorContext(pd, DataSource), cevent.DesiredType))
            {
                TypeDescriptorContext tdc = new TypeDescriptorContext(pd, DataSource);
                cevent.Value = tc.ConvertTo (tdc, null, cevent.Value, cevent.DesiredType);
            }
        }


        protected override void OnParse(ConvertEventArgs cevent)
        {
            base.OnParse (cevent);
            // Use a custom type converter if there is one
            PropertyDescriptor pd = TypeDescriptor.GetProperties(DataSource)[BindingMemberInfo.BindingField];
            TypeConverter tc = pd != null ? pd.Converter : null;
            // A null value skips the CanConvertFrom check, since it has no type to test, and goes
            // straight to ConvertFrom; the converter then decides what null becomes.
            if (tc != null && (cevent.Value == null || tc.CanConvertFrom(new TypeDescriptorContext(pd, DataSource), cevent.Value.GetType())))
            {
                TypeDescriptorContext tdc = new TypeDescriptorContext(pd, DataSource);
                // Passing null for the culture leaves the choice of culture to the converter.
                cevent.Value = tc.ConvertFrom (tdc, null, cevent.Value);
            }
        }

        /// <summary>
        /// Minimal context for the converter calls: it exposes the property and the instance,
        /// offers no container and no services, and its change notification does nothing.
        /// </summary>
        private class TypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
        {
            private PropertyDescriptor _pd;
            private object _instance;

            public TypeDescriptorContext(PropertyDescriptor pd, object instance)
            {
                _pd = pd;
                _instance = instance;
            }

            public IContainer Container
            {
                get
                {
                    return null;
                }
            }


            public object Instance
            {
                get
                {
                    return _instance;
                }
            }


            public void OnComponentChanged()
            {

            }


            /// <summary>
            /// Reports false, which under the interface's contract means the component may not be
            /// changed.
            /// </summary>
            public bool OnComponentChanging()
            {
                return false;
            }


            public PropertyDescriptor PropertyDescriptor
            {
                get
                {
                    return _pd;
                }
            }

            public object GetService(Type serviceType)
            {
                return null;
            }
        }
    }
}
