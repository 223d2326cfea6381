using LumosLIB.Attributes;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LumosLIB.Tools
{
    public static class ParameterTools
    {
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(ParameterTools));

        // *NEW* Flag Support

        public const String FLAGS_SEPARATOR = "#";
        private const Char FLAGS_SEPARATOR_CHAR = '#';

        /// <summary>
        /// Use this to create flag options for a given enum. The returned options has to be added to the enum with registerOptions or by grouping it together with groupParameters(IEnumerable[TParameter])<br />
        /// e.g. .setParameter( parameterableObject, ParameterTools.GetValueForFlagsParameter[FlagOptions]( p, ( FlagOptions fo ) => ( fo & FlagOptions.NoReverb ) == 0 ) )
        /// </summary>
        /// <typeparam name="TEnum">The Enum to create flag parameter descriptions from. Needs to have a Flags attribute and a ParameterDescription attribute attached.</typeparam>
        /// <typeparam name="TPara">The parameter type that will be returned.</typeparam>
        /// <param name="flagParameterFactory">Use this factory method to create the flag parameter.</param>
        /// <param name="createGroup">If true a parameter group is created and all returned parameter are assigned to it.</param>
        /// <param name="expanded">If createGroup is true this parameter defines if the group is expanded.</param>
        /// <returns>Returns a list of parameter one for each value in the enum.</returns>
        public static IEnumerable<TPara> GetParametersFromFlagsEnum<TEnum, TPara>( Func<String, String, Type, ParameterCategory, TPara> flagParameterFactory, Boolean createGroup = false, Boolean expanded = false )
            where TEnum : struct where TPara : GenericParameter
        {
            // Let's check for a flags attribute
            if ( EnumHelper.GetAttributeFromEnumType< FlagsAttribute, TEnum >() == null )
                throw new ArgumentException( "TEnum has no FlagsAttribute attached" );

            // Creaet our ParameterGroup
            ParameterDescriptionAttribute groupPDA = EnumHelper.GetAttributeFromEnumType< ParameterDescriptionAttribute, TEnum >();
            Type enumType = typeof( TEnum );
            if ( groupPDA == null ) throw new ArgumentException( "TEnum has no ParameterDescriptionAttribute attached" );

            ParameterCategory parameterCategory = null;
            if ( createGroup )
            {
                parameterCategory = new ParameterCategory( groupPDA.Name, groupPDA.DisplayName ) { Expanded = expanded };
            }

            // Create list of parameters that we will later fill with appropriate parameters.
            List< TPara > resultParameters = new List< TPara >();

            // Enum.GetValues returns one entry per declared name, so two names sharing a number
            // show up twice here.
            TEnum[] values = ( TEnum[] ) Enum.GetValues( enumType );

            // Duplicates are rejected because aliased members could not be told apart when mapping
            // a flag parameter back to its value.
            if ( values.Length != values.Distinct().Count() )
                throw new ArgumentException( "TEnum has double Values, Unexpected behaviour!" );
            // lets look at all enum values
            foreach ( ParameterDescriptionAttribute attr in
                values.Select( c => EnumHelper.GetAttributeFromEnumValue< ParameterDescriptionAttribute >( ( Enum ) ( Object ) c ) ).NotNull() )
            {
                // Each value's Name must be exactly "<group name>#<value name>", e.g.
                // "FlagOptions#NoReverb" splits into two parts whose first equals the enum's own
                // ParameterDescription name.
                String[] name = attr.Name.Split( FLAGS_SEPARATOR_CHAR );
                // New policy: every enum flag parameter name has to be EnumNameFLAGS_SEPARATOREnumValueName
                if ( name.Length != 2 || !name[ 0 ].Equals( groupPDA.Name ) )
                    throw new ArgumentException( string.Format( "The name of one value of enum {0} is not as expected: {1}", enumType.Name, attr.Name ) );

                // Every flag parameter is created with value type Boolean, and parameterCategory
                // stays null when createGroup is false.
                resultParameters.Add( flagParameterFactory( attr.Name, attr.DisplayName, typeof( Boolean ), parameterCategory ) );
            }
            // Values without a ParameterDescriptionAttribute are skipped, so the list can be
            // shorter than the enum or even empty.
            return resultParameters;
        }

        /// <summary>
        /// Use this to create a parameter from an enum that is not flagged. Returned object needs to be added to the parameter list of the parameterable or grouped with groupParameters.
        /// </summary>
        /// <typeparam name="TEnum">The type of the enum to create the parameter for.</typeparam>
        /// <typeparam name="TPara">The type of the parameter that will be returned.</typeparam>
        /// <param name="parameterFactory">The factory that will be used to create the parameter itself.</param>
        /// <returns></returns>
        public static TPara GetParameterFromEnum< TEnum, TPara >( Func<String, String, Type, Object[], TPara> parameterFactory  ) where TEnum : struct where TPara : GenericParameter
        {
            // Let's make sure we do not accidentially assume flag
            if ( EnumHelper.GetAttributeFromEnumType< FlagsAttribute, TEnum >() != null )
                throw new ArgumentException( "TEnum has a FlagsAttribute attached" );

            // The enum-level attribute supplies the parameter's name and display name, while each
            // value's attribute becomes one selectable option.
            ParameterDescriptionAttribute groupPDA = EnumHelper.GetAttributeFromEnumType< ParameterDescriptionAttribute, TEnum >();
            if ( groupPDA == null ) throw new ArgumentException( "TEnum has no ParameterDescriptionAttribute attached" );

            // Create array of posible values. We try this first to avoid errors when creating multiple parameters and an exception is thrown somewhere.
            ParameterValueContainer[] values =
                EnumHelper.GetEnumValuesWithAttribute< ParameterDescriptionAttribute, TEnum >().Select( c =>
                  new ParameterValueContainer( c.Right.Name, c.Left, c.Right.DisplayName, c.Right.Description ) ).ToArray();

            // Pass it to the parameter factory and return its result.
            return parameterFactory( groupPDA.Name, groupPDA.DisplayName, typeof( String ), values.Cast<Object>().ToArray() );
        }

        /// <summary>
        /// Use this to query if a flagable parameter (created with GetParametersFromFlagsEnum) has a specific option set.<br />
        /// Normal Usage:<br />
        /// <code>
        /// GetValueForFlagsParameter[FlagOptions](p, (FlagOptions fo) => (fo & FlagOptions.NoReverb) != 0) // where p is in the the list of enum options.
        /// </code>
        /// </summary>
        /// <typeparam name="TEnum">The enum type that is the source for this parameter</typeparam>
        /// <param name="p">The parameter that specifies a flag option</param>
        /// <param name="hasOption">A callback that returns true if the option queried is set and false if not.</param>
        /// <returns></returns>
        public static Boolean GetValueForFlagsParameter< TEnum >( GenericParameter p, Func< TEnum, Boolean > hasOption ) where TEnum : struct
        {
            ParameterDescriptionAttribute groupPDA = EnumHelper.GetAttributeFromEnumType< ParameterDescriptionAttribute, TEnum >();
            if ( groupPDA == null ) throw new ArgumentException( "TEnum has no ParameterDescriptionAttribute attached" );

            // The name is checked against the group before lookup, so a parameter from another
            // flags enum fails here rather than resolving to a wrong value.
            String[] name = p.Name.Split( FLAGS_SEPARATOR_CHAR );
            // New policy: every enum flag parameter name has to be EnumName#EnumValueName
            if ( name.Length != 2 )
                throw new ArgumentException( "p.Name is not of format EnumName#EnumValueName. It is " + p.Name, "p" );
            if ( !groupPDA.Name.Equals( name[ 0 ] ) )
                throw new ArgumentException( string.Format( "The first part of p.Name doesn't equal with the EnumName. p.Name: {0}, EnumName: {1}", p.Name, groupPDA.Name ), "p" );
            // The callback receives the enum value whose ParameterDescription name equals the full
            // "Group#Value" name, not only the part after the separator.
            return hasOption(EnumHelper.GetEnumValueByParameterDescriptionAttribute< TEnum >( p.Name ) );
        }

        /// <summary>
        /// Use this to set or clear a specific option for a flagable parameter (created with GetParametersFromFlagsEnum).
        /// </summary>
        /// <typeparam name="TEnum">The enum type the source of this parameter.</typeparam>
        /// <param name="p">The parameter that specifies a flag option</param>
        /// <param name="value">The value that the option should be set to.</param>
        /// <param name="setOption">Implement this callbacl to set the given option.</param>
        /// <param name="clearOption">Implement this callback to clear the given option.</param>
        public static void SetValueForFlagsParameter<TEnum>(GenericParameter p, Boolean value, Action<TEnum> setOption, Action<TEnum> clearOption) where TEnum : struct
        {
            ParameterDescriptionAttribute groupPDA = EnumHelper.GetAttributeFromEnumType< ParameterDescriptionAttribute, TEnum >();
            if ( groupPDA == null ) throw new ArgumentException( "TEnum has no ParameterDescriptionAttribute attached" );

            String[] name = p.Name.Split( FLAGS_SEPARATOR_CHAR );
            // New policy: every enum flag parameter name has to be EnumName#EnumValueName
            if ( name.Length != 2 )
                throw new ArgumentException( "p.Name is not of format EnumName#EnumValueName. It is " + p.Name, "p" );
            if ( !groupPDA.Name.Equals( name[ 0 ] ) )
                throw new ArgumentException( string.Format( "The first part of p.Name doesn't equal with the EnumName. p.Name: {0}, EnumName: {1}", p.Name, groupPDA.Name ), "p" );
            // The full parameter name is the lookup key, so it must match the value attribute name
            // exactly as built by GetParametersFromFlagsEnum.
            TEnum en = EnumHelper.GetEnumValueByParameterDescriptionAttribute< TEnum >( p.Name );
            // Only the callbacks change state; this method keeps no flag value of its own.
            if ( value )
                setOption( en );
            else
                clearOption( en );
        }

        /// <summary>
        /// Parses all persistable parameters of the parameterable and tries to match them to a file based parameter value.
        /// </summary>
        /// <typeparam name="TParameter"></typeparam>
        /// <param name="parameterable"></param>
        /// <param name="tree"></param>
        public static void SaveParameters< TParameter >( this IParameterable< TParameter > parameterable, ManagedTreeItem tree ) where TParameter : GenericParameter
        {
            // Higher SaveOrder values are written first, so they appear earlier in the tree and
            // are loaded earlier by LoadParameters.
            foreach ( TParameter p in parameterable.Parameters.NullToEmpty().Where( c => c.IsPersistent ).OrderByDescending( c => c.SaveOrder ) )
            {
                Object value = parameterable.getParameter( p );
                // If we have not set it, no need to save it
                if ( value == null )
                    continue;
                // MultiTypeValues are not defined!
                if ( value is org.symefen.lumos.Kernel.Input.v2.MultiTypeValue )
                    value = ((org.symefen.lumos.Kernel.Input.v2.MultiTypeValue)value).Value;

                ManagedTreeItem managedParameterItem = new ManagedTreeItem( LumosLIB.Tools.Saving.ParameterStoreUtil.PARAMETER_MANAGED_NODE_NAME );
                managedParameterItem.setValue< String >( "Name", p.Name );

                // For enum values we need a special way to save it
                ParameterValueContainer valueContainer = value as ParameterValueContainer;
                // Enum options are stored by ID under "ValueID" so loading does not depend on the
                // stored object or its display text.
                if ( valueContainer != null )
                {
                    managedParameterItem.setValue< String >( "ValueID", valueContainer.ID );
                }
                else
                {
                    managedParameterItem.setValue< Object >( "Value", value );
                }
                // One child node is added per saved parameter, and unset (null) parameters leave
                // no node at all.
                tree.AddChild( managedParameterItem );
            }
        }

        /// <summary>
        /// Tries to load parameters to the given parameterable from the given ManagedTreeItem
        /// </summary>
        /// <typeparam name="TParameter"></typeparam>
        /// <param name="parameterable">The parameterable to set the parameters to.</param>
        /// <param name="tree">The tree item that contains the information about the parameters.</param>
        public static void LoadParameters< TParameter >( this IParameterable< TParameter > parameterable, ManagedTreeItem tree ) where TParameter : GenericParameter
        {
            // Identity name mapping with no converters: a string "Value" is only stripped of
            // spaces before being matched as an ID.
            LoadParameters(parameterable, tree, n => n, null, null);
        }

        /// <summary>
        /// Tries to load parameters to the given parameterable from the given ManagedTreeItem
        /// </summary>
        /// <typeparam name="TParameter"></typeparam>
        /// <param name="parameterable">The parameterable to set the parameters to.</param>
        /// <param name="tree">The tree item that contains the information about the parameters.</param>
        /// <param name="convertName">a delegate to convert the read from file parameter name to the current stored name. This is important in update proccess where you have to change stored parameters.</param>
        /// <param name="convertStringValueToID">A delegate to convert the read from file/outdated string value (i.e. display name or name) to the id.</param>
        /// <param name="convertObjectValueToID">A delegate to convert the read from file/outdated object value to the id.</param>
        public static void LoadParameters< TParameter >( this IParameterable< TParameter > parameterable, ManagedTreeItem tree, Func<String, String> convertName, Func<TParameter, String, String> convertStringValueToID, Func<TParameter, Object, String> convertObjectValueToID ) where TParameter : GenericParameter
        {
            // We'll get all nodes that are named Parameter
            foreach ( ManagedTreeItem item in tree.GetChildren( LumosLIB.Tools.Saving.ParameterStoreUtil.PARAMETER_MANAGED_NODE_NAME ) )
            {
                if ( !item.hasValue< String >( "Name" ) ) throw ItemLoadException.UnableToLoad( "Name", "Parameter" );
                // Parameters whose stored name no longer exists are skipped silently, so stale
                // entries in the tree do not stop loading.
                TParameter parameter = parameterable.WithName( convertName( item.getValue< String >( "Name" ) ), true );
                if ( parameter == null ) continue;

                // Smart switch for parameters with EnumValues shipped with them.
                if ( parameter.EnumValues != null && parameter.EnumValues.All( c => c is ParameterValueContainer ) )
                {
                    String id;
                    // Lookup order is "ValueID" first, then a string "Value", then an object
                    // "Value" through convertObjectValueToID.
                    if ( !item.hasValue< String >( "ValueID" ) )
                    {
                        if ( !item.hasValue< String >( "Value" ) )
                        {
                            // Without an object converter a missing string value is fatal, while a
                            // failed conversion below only skips this parameter.
                            if ( convertObjectValueToID == null || !item.hasValue<Object>("Value" ) )
                                throw ItemLoadException.UnableToLoad( "Value", "Parameter" );
                            id = convertObjectValueToID(parameter, item.getValue< Object >( "Value" ));
                            if ( String.IsNullOrEmpty( id ) )
                            {
                                log.Warn( "Unable to convert object value to id for parameter: {0}, value: {1}", parameter.Name, item.getValue< Object >( "Value" ) );
                                continue;
                            }
                        }
                        else
                        {
                            id = item.getValue< String >( "Value" );
                            if ( convertStringValueToID != null )
                            {
                                id = convertStringValueToID( parameter, id );
                                if ( String.IsNullOrEmpty( id ) )
                                {
                                    log.Warn( "Unable to convert string value to id for parameter: {0}, value: {1}", parameter.Name, item.getValue< String >( "Value" ) );
                                    continue;
                                }
                            }
                            else
                            {
                                // Without a converter, spaces are removed so a stored display-like
                                // text such as "No Reverb" can match the ID "NoReverb".
                                id = id.Replace( " ", "" );
                            }
                        }
                    }
                    else
                    {
                        id = item.getValue< String >( "ValueID" );
                    }
                        
                    
                    // SingleOrDefault throws if two options share the same ID, so IDs within one
                    // parameter must be unique.
                    ParameterValueContainer val = parameter.EnumValues.Cast< ParameterValueContainer >().SingleOrDefault( c => c.ID.Equals( id ) );
                    // An unknown ID is logged and skipped, leaving the parameter's current value
                    // untouched.
                    if ( val == null )
                    {
                        log.Warn( "Unable to find value for id of parameter: {0}, id: {1}", parameter.Name, id );
                        continue;
                    }

                    parameterable.setParameter( parameter, val );
                }
                else // default handling
                {
                    // Non-enum parameters must carry a "Value"; its absence aborts the whole load
                    // with an exception.
                    if ( !item.hasValue< Object >( "Value" ) ) throw ItemLoadException.UnableToLoad( "Value", "Parameter" );
                    parameterable.setParameter( parameter, item.getValue< Object >( "Value" ) );
                }
            }
        }

        /// <summary>
        /// Builds the option container for one enum value, using the attribute Name as ID, as
        /// GetParameterFromEnum does.
        /// </summary>
        public static ParameterValueContainer GetValueContainer(Enum value)
        {
            ParameterDescriptionAttribute attr = EnumHelper.GetAttributeFromEnumValue< ParameterDescriptionAttribute >( value );
            if ( attr == null )
                throw new ArgumentException( "EnumValue has no ParameterDescriptionAttribute attached", "value" );

            return new ParameterValueContainer( attr.Name, value, attr.DisplayName, attr.Description );
        }

        public static String GetFlagsID(String part1, String part2)
        {
            // Produces the "Group#Value" form that the flag methods split on, e.g. ("FlagOptions",
            // "NoReverb") gives "FlagOptions#NoReverb".
            return part1 + FLAGS_SEPARATOR + part2;
        }
    }
}
