using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Two deep-copy helpers. One copies public members by reflection; the other round-trips through a
/// DataContract stream.
/// </summary>
public static class ObjectCopierExtensions
{
    /// <summary>
    /// Perform a deep Copy of the object.
    /// </summary>
    /// <typeparam name="T">The type of object being copied.</typeparam>
    /// <param name="obj">The object instance to copy.</param>
    /// <param name="copies">Objects already copied in this call, so a back reference gets the copy already made.</param>
    /// <returns>The copied object.</returns>
    public static T DeepCloneWithOutSerialize<T>(this Object obj, Dictionary<Object, Object> copies = null)
    {
        //create an int value type, if it is not copy the reference.
        Object objResult = null;

        // obj must not be null, since GetType throws on null. Value types are returned as they
        // are, because a boxed value is already a copy.
        Type ObjType = obj.GetType();
        if (ObjType.IsValueType == true)
        {
            objResult = obj;
        }
        else
        {
            if (copies == null)
            {
                copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            }
            if (copies.TryGetValue(obj, out objResult))
            {
                return (T)objResult;
            }
            //create the instance of that type.
            objResult = Activator.CreateInstance(ObjType);
            copies[obj] = objResult;

            // GetMembers sees only public members, so private fields stay at what the constructor
            // sets. The type needs a public parameterless constructor for
            // Activator.CreateInstance.
            MemberInfo[] members = obj.GetType().GetMembers();
            foreach (MemberInfo member in members)
            {
                if (member.MemberType == MemberTypes.Field)//如果是字段，则str为字段的名称 
                {
                    FieldInfo fieldInfo = (FieldInfo)member;

                    //get the value of the source object's member.
                    object objValue = fieldInfo.GetValue(obj);

                    // ICloneable values get whatever their Clone does. For arrays that is a
                    // shallow copy, and string.Clone returns the same instance.
                    if (objValue == null)
                    {
                        fieldInfo.SetValue(objResult, null);
                    }
                    //if this member has implemented the IClonealbe interface, we should call the Clone method.  
                    else if (objValue is ICloneable)
                    {
                        //invoke the ICloneable Clone() method.  
                        fieldInfo.SetValue(objResult, (objValue as ICloneable).Clone());
                    }
                    //use the extend method.  
                    else
                    {
                        //how to use extension method, Convert.ChangeType() not working, because the v is not primitive type.
                        fieldInfo.SetValue(objResult, objValue.DeepCloneWithOutSerialize<object>(copies));
                    }

                }
                else if (member.MemberType == MemberTypes.Property) // 如果是属性，则str为属性的名称      　  　　　　　　  
                {
                    PropertyInfo propertyInfo = (PropertyInfo)member;
                    // Properties without a public setter are skipped, and so are indexers.
                    MethodInfo mSetMethod = propertyInfo.GetSetMethod(false);
                    if (mSetMethod != null && propertyInfo.GetIndexParameters().Length == 0)//并非只读属性（只读属性就无法进行设置，所以也不需要拷贝）  
                    {
                        object objValue = propertyInfo.GetValue(obj, null);

                        if (objValue == null)
                        {
                            propertyInfo.SetValue(objResult, null, null);
                        }
                        //if this member has implemented the IClonealbe interface, we should call the Clone method.  
                        else if (objValue is ICloneable)
                        {
                            //invoke the ICloneable Clone() method.  
                            propertyInfo.SetValue(objResult, (objValue as ICloneable).Clone(), null);
                        }
                        else
                        {
                            //how to use extension method, Convert.ChangeType() not working, because the v is not primitive type.
                            propertyInfo.SetValue(objResult, objValue.DeepCloneWithOutSerialize<object>(copies), null);
                        }
                    }
                }
            }
            // A list's items are reached only through its indexer, so they are copied one by one.
            if (obj is IList)
            {
                foreach (object item in (IList)obj)
                {
                    ((IList)objResult).Add(item == null ? null : item is ICloneable ? (item as ICloneable).Clone() : item.DeepCloneWithOutSerialize<object>(copies));
                }
            }
        }

        // The cast throws if the copied object's runtime type is not a T.
        return (T)objResult;
    }

    /// <summary>
    /// T itself must be marked serializable. This is checked before the null test, so a
    /// non-serializable T throws even for a null source.
    /// </summary>
    public static T DeepClone<T>(this T source)
    {
        if (!typeof(T).IsSerializable)
        {
            throw new ArgumentException("The type must be serializable.", "source");
        }

        // Don't serialize a null object, simply return the default for that object
        if (Object.ReferenceEquals(source, null))
        {
            return default(T);
        }

            // No known types, up to int.MaxValue objects, extension data kept, and object
            // references preserved, so shared and cyclic references survive the copy.
            XmlObjectSerializer serializer = new DataContractSerializer(typeof(T), new DataContractSerializerSettings { MaxItemsInObjectGraph = int.MaxValue, IgnoreExtensionDataObject = false, PreserveObjectReferences = true });
            Stream stream = new MemoryStream();
            using (stream)
            {
                serializer.WriteObject(stream, source);
                // Rewind so that ReadObject starts at the beginning of what was just written.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)serializer.ReadObject(stream);
            }
  
       
    }
}
