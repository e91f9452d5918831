/*
 * Emits plain classes at run time into one in-memory dynamic assembly, made on the first call and
 * shared by every later one. CompileResultType takes a lock, names and defines the type, and gives
 * it a parameterless constructor. It then has CreateProperty add a private backing field, IL
 * accessors and any copied attributes for each PropertyData, in list order. An attribute is copied
 * in two steps: a constructor is chosen that can be filled from the attribute's own properties,
 * and then its settable public properties are replayed as named values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace JS
{
    //builds the record types DBUtil/DBEncrypt use at run time: a public default ctor and a public get/set property per PropertyData
    public static class MyTypeBuilder
    {
        /// <summary>
        /// s_module and s_typeCount are shared by all calls; the lock stops two callers from both
        /// creating the module or taking the same type number.
        /// </summary>
        private static readonly object s_lock = new object();
        private static ModuleBuilder s_module;
        private static int s_typeCount;

        //a new type on every call: Name is always typeName, a namespace of its own keeps a repeated name apart
        public static Type CompileResultType(string typeName, List<PropertyData> properties)
        {
            lock (s_lock)
            {
                if (s_module == null)
                {
                    // Run access keeps the assembly in memory only, so it can be executed but not
                    // saved.
                    var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("JS.DynamicRecords"), AssemblyBuilderAccess.Run);
                    s_module = assembly.DefineDynamicModule("JS.DynamicRecords");
                }

                s_typeCount++;
                // Two calls with typeName "Item" give "JS.DynamicRecords.T1.Item" and then
                // "JS.DynamicRecords.T2.Item".
                string fullName = "JS.DynamicRecords.T" + s_typeCount + "." + typeName;
                TypeBuilder typeBuilder = s_module.DefineType(fullName, TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.AutoClass | TypeAttributes.AnsiClass | TypeAttributes.BeforeFieldInit);
                // Lets callers create instances without arguments, for example through
                // Activator.CreateInstance.
                typeBuilder.DefineDefaultConstructor(MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);

                foreach (var property in properties)
                {
                    CreateProperty(typeBuilder, property);
                }

                return typeBuilder.CreateType();
            }
        }

        private static void CreateProperty(TypeBuilder typeBuilder, PropertyData property)
        {
            // Property "id" is stored in field "_id".
            FieldBuilder field = typeBuilder.DefineField("_" + property.name, property.type, FieldAttributes.Private);
            PropertyBuilder propertyBuilder = typeBuilder.DefineProperty(property.name, PropertyAttributes.None, property.type, null);
            const MethodAttributes accessorAttributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;

            MethodBuilder getter = typeBuilder.DefineMethod("get_" + property.name, accessorAttributes, property.type, Type.EmptyTypes);
            ILGenerator getIL = getter.GetILGenerator();
            // Getter body: load this, read the field, return it.
            getIL.Emit(OpCodes.Ldarg_0);
            getIL.Emit(OpCodes.Ldfld, field);
            getIL.Emit(OpCodes.Ret);

            MethodBuilder setter = typeBuilder.DefineMethod("set_" + property.name, accessorAttributes, null, new Type[] { property.type });
            ILGenerator setIL = setter.GetILGenerator();
            // Setter body: load this, load the new value, store it in the field.
            setIL.Emit(OpCodes.Ldarg_0);
            setIL.Emit(OpCodes.Ldarg_1);
            setIL.Emit(OpCodes.Stfld, field);
            setIL.Emit(OpCodes.Ret);

            // Binding the accessors is what lets PropertyInfo.GetValue and SetValue work; methods
            // named get_ and set_ alone are not enough.
            propertyBuilder.SetGetMethod(getter);
            propertyBuilder.SetSetMethod(setter);

            if (property.customAttributes != null)
            {
                foreach (var attribute in property.customAttributes)
                {
                    propertyBuilder.SetCustomAttribute(ToAttributeBuilder(attribute));
                }
            }
        }

        //rebuilds an attribute object from a ctor whose parameters are its readable properties (e.g. ItemSpecAttribute(grade))
        //or its parameterless ctor, and its settable public properties (e.g. SimpleSQL.PrimaryKeyAttribute)
        private static CustomAttributeBuilder ToAttributeBuilder(object attribute)
        {
            Type attributeType = attribute.GetType();
            // Constructors are tried in GetConstructors order, and the first one whose parameters
            // all match public instance properties by name (case ignored) wins. A parameterless
            // constructor always matches, because 0 equals 0.
            foreach (ConstructorInfo ctor in attributeType.GetConstructors())
            {
                ParameterInfo[] parameters = ctor.GetParameters();
                var args = new List<object>();
                foreach (ParameterInfo parameter in parameters)
                {
                    PropertyInfo source = attributeType.GetProperty(parameter.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (source == null)
                    {
                        // Leaving early keeps args shorter than parameters, so the count check
                        // below rejects this constructor.
                        break;
                    }
                    args.Add(source.GetValue(attribute, null));
                }
                if (args.Count == parameters.Length)
                {
                    return ToAttributeBuilder(attribute, ctor, args.ToArray());
                }
            }
            throw new NotSupportedException(attributeType + " has no ctor to rebuild it with");
        }

        private static CustomAttributeBuilder ToAttributeBuilder(object attribute, ConstructorInfo ctor, object[] args)
        {
            Type attributeType = attribute.GetType();
            var props = new List<PropertyInfo>();
            var values = new List<object>();
            foreach (var prop in attributeType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // GetSetMethod returns only a public setter, so a property with a private setter
                // is left out even though CanWrite is true. Such values can reach the copy only
                // through the constructor arguments.
                if (prop.CanWrite && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0)
                {
                    props.Add(prop);
                    values.Add(prop.GetValue(attribute, null));
                }
            }

            return new CustomAttributeBuilder(ctor, args, props.ToArray(), values.ToArray());
        }
    }
}
