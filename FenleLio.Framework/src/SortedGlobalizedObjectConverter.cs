using System;
using System.ComponentModel;
using System.Resources;
using System.Reflection;

namespace FenleLio.Framework
{
	/// <summary>
	/// SortedGlobalizedObjectConverter.cs
	/// </summary>
    public class SortedGlobalizedObjectConverter : ExpandableObjectConverter
    {

        /// <summary>
        /// Override method GetProperties to create a new PropertyDescriptorCollection based on the one passed in as a parameter.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(
                                         ITypeDescriptorContext context,
                                         object value,
                                         Attribute[] attributes)
        {
            // Properties are read from the value itself, so instance-level descriptors are
            // included, not only those declared on the type.
            PropertyDescriptorCollection oldProps = TypeDescriptor.GetProperties(value, attributes);

            //Create a new collection object PropertyDescriptorCollection
            PropertyDescriptorCollection newProps = new PropertyDescriptorCollection(null);

            //Iterate the list of PropertyDescriptors and replace each with GlobalizedPropertyDescriptors
            foreach ( PropertyDescriptor oldProp in oldProps )
            {
                // Every property is wrapped so the grid shows localized category, description and
                // display name.
                newProps.Add(new GlobalizedPropertyDescriptor(oldProp));
            }
            return Sort(newProps);
        }

        /// <summary>
        /// Sorts the properties in a list by their "DisplayOrder" value, or alphabetically if no "DisplayOrder" value exists.
        /// </summary>
        public virtual PropertyDescriptorCollection Sort(PropertyDescriptorCollection pdc)
        {
            // Create an array list to store the PDs
            // since we can't sort on a collection directly.
            System.Collections.ArrayList orderArrayList = new System.Collections.ArrayList();

            // Iterate the PropertyDescriptorCollection.
            foreach ( PropertyDescriptor propertyDescriptor in pdc )
            {
                // Look for the attribute in each one.
                System.Attribute attribute = propertyDescriptor.Attributes[typeof(PropertyOrderAttribute)];
                if ( attribute != null )
                {
                    // We found the attribute, so put that PD and its value
                    // into an object and add it to an array list.
                    PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
                    orderArrayList.Add(new PropertyOrderPair(propertyDescriptor.Name, poa.Order));
                }
                else
                {
                    // If PropertyOrderAttribute does not exist, then 
                    // use a default zero value. 
                    orderArrayList.Add(new PropertyOrderPair(propertyDescriptor.Name, 0));
                }
            }

            // Perform the actual order using the value 
            // stored in the PropertyOrderPair objects.
            orderArrayList.Sort();

            // Build a string list of the ordered names.
            System.Collections.ArrayList propertyNameList = new System.Collections.ArrayList();
            foreach ( PropertyOrderPair pop in orderArrayList )
            {
                propertyNameList.Add(pop.Name);
            }

            // Pass in the ordered list for the PDs to be
            // sorted in that order.
            return pdc.Sort((String[])propertyNameList.ToArray(typeof(String)));
        }

    }
}
