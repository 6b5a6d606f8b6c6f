using System;
using System.Data;
using System.Reflection;
using System.Collections.Generic;

using System.Linq;
using System.Linq.Expressions;

using Microsoft.EntityFrameworkCore;

using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.ChangeTracking;

using System.Data.Common;

using TracerPlus_DotNetCore.Models;

using MIROLIX.Data;
using MIROLIX.Data.Constants;
using MIROLIX.Data.Core;

using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;

namespace TracerPlus_DotNetCore.TPCore
{
    /// <summary>
    /// TPContext_Helper class that provides some helper/utility functions to TPContext class.
    /// </summary>
    public static class TPContext_Helper
    {
        /// <summary>
        /// Name of the column extended property holding the index of the field.
        /// </summary>
        private const string EXTENDED_PROPERTY_FIELD_INDEX = "fieldindex";

#region "Static Helper Methods [LINQ, ModelMapper, SQL Query Helper, DataMapper Methods etc"
        /// <summary>
        /// Converts a List<Type> to a data table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="varlist"></param>
        /// <returns></returns>
        public static DataTable LINQToDataTable<T>(IEnumerable<T> varlist)
        {
            DataTable dtReturn = new DataTable();

            // column names 
            PropertyInfo[] oProps = null;

            // A null list returns an empty table. An empty list also returns a table with no
            // columns, since columns are created from the first record.
            if (varlist == null)
            {
                return dtReturn;
            }

            foreach (T rec in varlist)
            {
                // Use reflection to get property names, to create table, Only first time, others will follow 
                if (oProps == null)
                {
                    // Properties come from the first record's runtime type and are reused for
                    // every record. Later records must expose the same properties, or
                    // PropertyInfo.GetValue throws. A null record throws NullReferenceException
                    // here.
                    oProps = rec.GetType().GetProperties();
                    foreach (PropertyInfo pi in oProps)
                    {
                        Type colType = pi.PropertyType;

                        // DataColumn does not accept Nullable<T> as a column type, so int? becomes
                        // an int column and missing values are stored as DBNull.
                        if ((colType.IsGenericType) && (colType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                        {
                            colType = colType.GetGenericArguments()[0];
                        }

                        dtReturn.Columns.Add(new DataColumn(pi.Name, colType));
                    }
                }

                DataRow dr = dtReturn.NewRow();

                foreach (PropertyInfo pi in oProps)
                {
                    // DataRow takes DBNull.Value, not null, for a missing value.
                    dr[pi.Name] = pi.GetValue(rec, null) == null ? DBNull.Value : pi.GetValue(rec, null);
                }

                dtReturn.Rows.Add(dr);
            }
            return dtReturn;
        }


        /// <summary>
        /// Gets the model for session.
        /// </summary>
        /// <returns>The model for session.</returns>
        /// <param name="nSessionIndex">N session index.</param>
        public static Models.Session getModelForSession(int nSessionIndex)
        {
            Models.Session pRetVal = null;

            // The index is zero-based while the class names are one-based: 0 gives Session1 and 31
            // gives Session32. Any other index, including 32 and above, returns null.
            if( nSessionIndex == 0 )
            { pRetVal = new Models.Session1(); }
            else if( nSessionIndex == 1 )
            { pRetVal = new Models.Session2(); }
            else if( nSessionIndex == 2 )
            { pRetVal = new Models.Session3(); }
            else if( nSessionIndex == 3 )
            { pRetVal = new Models.Session4(); }
            else if( nSessionIndex == 4 )
            { pRetVal = new Models.Session5(); }
            else if( nSessionIndex == 5 )
            { pRetVal = new Models.Session6(); }
            else if( nSessionIndex == 6 )
            { pRetVal = new Models.Session7(); }
            else if( nSessionIndex == 7 )
            { pRetVal = new Models.Session8(); }
            else if( nSessionIndex == 8 )
            { pRetVal = new Models.Session9(); }
            else if( nSessionIndex == 9 )
            { pRetVal = new Models.Session10();}
            else if( nSessionIndex == 10)
            { pRetVal = new Models.Session11(); }
            else if( nSessionIndex == 11)
            { pRetVal = new Models.Session12(); }
            else if( nSessionIndex == 12)
            { pRetVal = new Models.Session13(); }
            else if( nSessionIndex == 13)
            { pRetVal = new Models.Session14(); }
            else if( nSessionIndex == 14)
            { pRetVal = new Models.Session15(); }
            else if( nSessionIndex == 15)
            { pRetVal = new Models.Session16(); }
            else if( nSessionIndex == 16)
            { pRetVal = new Models.Session17(); }
            else if( nSessionIndex == 17)
            { pRetVal = new Models.Session18(); }
            else if( nSessionIndex == 18)
            { pRetVal = new Models.Session19(); }
            else if( nSessionIndex == 19)
            { pRetVal = new Models.Session20(); }
            else if( nSessionIndex == 20)
            { pRetVal = new Models.Session21(); }
            else if( nSessionIndex == 21)
            { pRetVal = new Models.Session22(); }
            else if( nSessionIndex == 22)
            { pRetVal = new Models.Session23(); }
            else if( nSessionIndex == 23)
            { pRetVal = new Models.Session24(); }
            else if( nSessionIndex == 24)
            { pRetVal = new Models.Session25(); }
            else if( nSessionIndex == 25)
            { pRetVal = new Models.Session26(); }
            else if( nSessionIndex == 26)
            { pRetVal = new Models.Session27(); }
            else if( nSessionIndex == 27)
            { pRetVal = new Models.Session28(); }
            else if( nSessionIndex == 28)
            { pRetVal = new Models.Session29(); }
            else if( nSessionIndex == 29)
            { pRetVal = new Models.Session30(); }
            else if( nSessionIndex == 30)
            { pRetVal = new Models.Session31(); }
            else if( nSessionIndex == 31)
            { pRetVal = new Models.Session32(); }

            return pRetVal;
        }

        /// <summary>
        /// Gets the model for drop down.
        /// </summary>
        /// <returns>The model for drop down.</returns>
        /// <param name="nSessionIndex">N session index.</param>
        public static Models.DropDown getModelForDropDown(int nSessionIndex)
        {
            Models.DropDown pRetVal = null;

            // The same zero-based mapping applies: 0 gives Session1_DD and 31 gives Session32_DD.
            // Any other index returns null.
            if( nSessionIndex == 0 )
            { pRetVal = new Models.Session1_DD(); }
            else if( nSessionIndex == 1 )
            { pRetVal = new Models.Session2_DD(); }
            else if( nSessionIndex == 2 )
            { pRetVal = new Models.Session3_DD(); }
            else if( nSessionIndex == 3 )
            { pRetVal = new Models.Session4_DD(); }
            else if( nSessionIndex == 4 )
            { pRetVal = new Models.Session5_DD(); }
            else if( nSessionIndex == 5 )
            { pRetVal = new Models.Session6_DD(); }
            else if( nSessionIndex == 6 )
            { pRetVal = new Models.Session7_DD(); }
            else if( nSessionIndex == 7 )
            { pRetVal = new Models.Session8_DD(); }
            else if( nSessionIndex == 8 )
            { pRetVal = new Models.Session9_DD(); }
            else if( nSessionIndex == 9 )
            { pRetVal = new Models.Session10_DD();}
            else if( nSessionIndex == 10)
            { pRetVal = new Models.Session11_DD(); }
            else if( nSessionIndex == 11)
            { pRetVal = new Models.Session12_DD(); }
            else if( nSessionIndex == 12)
            { pRetVal = new Models.Session13_DD(); }
            else if( nSessionIndex == 13)
            { pRetVal = new Models.Session14_DD(); }
            else if( nSessionIndex == 14)
            { pRetVal = new Models.Session15_DD(); }
            else if( nSessionIndex == 15)
            { pRetVal = new Models.Session16_DD(); }
            else if( nSessionIndex == 16)
            { pRetVal = new Models.Session17_DD(); }
            else if( nSessionIndex == 17)
            { pRetVal = new Models.Session18_DD(); }
            else if( nSessionIndex == 18)
            { pRetVal = new Models.Session19_DD(); }
            else if( nSessionIndex == 19)
            { pRetVal = new Models.Session20_DD(); }
            else if( nSessionIndex == 20)
            { pRetVal = new Models.Session21_DD(); }
            else if( nSessionIndex == 21)
            { pRetVal = new Models.Session22_DD(); }
            else if( nSessionIndex == 22)
            { pRetVal = new Models.Session23_DD(); }
            else if( nSessionIndex == 23)
            { pRetVal = new Models.Session24_DD(); }
            else if( nSessionIndex == 24)
            { pRetVal = new Models.Session25_DD(); }
            else if( nSessionIndex == 25)
            { pRetVal = new Models.Session26_DD(); }
            else if( nSessionIndex == 26)
            { pRetVal = new Models.Session27_DD(); }
            else if( nSessionIndex == 27)
            { pRetVal = new Models.Session28_DD(); }
            else if( nSessionIndex == 28)
            { pRetVal = new Models.Session29_DD(); }
            else if( nSessionIndex == 29)
            { pRetVal = new Models.Session30_DD(); }
            else if( nSessionIndex == 30)
            { pRetVal = new Models.Session31_DD(); }
            else if( nSessionIndex == 31)
            { pRetVal = new Models.Session32_DD(); }

            return pRetVal;
        }

        /// <summary>
        /// Gets the model for blob.
        /// </summary>
        /// <returns>The model for blob.</returns>
        /// <param name="nSessionIndex">N session index.</param>
        public static Models.Blob getModelForBlob(int nSessionIndex)
        {
            Models.Blob pRetVal = null;

            // The same zero-based mapping applies: 0 gives Session1_Blob and 31 gives
            // Session32_Blob. Any other index returns null.
            if( nSessionIndex == 0 )
            { pRetVal = new Models.Session1_Blob(); }
            else if( nSessionIndex == 1 )
            { pRetVal = new Models.Session2_Blob(); }
            else if( nSessionIndex == 2 )
            { pRetVal = new Models.Session3_Blob(); }
            else if( nSessionIndex == 3 )
            { pRetVal = new Models.Session4_Blob(); }
            else if( nSessionIndex == 4 )
            { pRetVal = new Models.Session5_Blob(); }
            else if( nSessionIndex == 5 )
            { pRetVal = new Models.Session6_Blob(); }
            else if( nSessionIndex == 6 )
            { pRetVal = new Models.Session7_Blob(); }
            else if( nSessionIndex == 7 )
            { pRetVal = new Models.Session8_Blob(); }
            else if( nSessionIndex == 8 )
            { pRetVal = new Models.Session9_Blob(); }
            else if( nSessionIndex == 9 )
            { pRetVal = new Models.Session10_Blob();}
            else if( nSessionIndex == 10)
            { pRetVal = new Models.Session11_Blob(); }
            else if( nSessionIndex == 11)
            { pRetVal = new Models.Session12_Blob(); }
            else if( nSessionIndex == 12)
            { pRetVal = new Models.Session13_Blob(); }
            else if( nSessionIndex == 13)
            { pRetVal = new Models.Session14_Blob(); }
            else if( nSessionIndex == 14)
            { pRetVal = new Models.Session15_Blob(); }
            else if( nSessionIndex == 15)
            { pRetVal = new Models.Session16_Blob(); }
            else if( nSessionIndex == 16)
            { pRetVal = new Models.Session17_Blob(); }
            else if( nSessionIndex == 17)
            { pRetVal = new Models.Session18_Blob(); }
            else if( nSessionIndex == 18)
            { pRetVal = new Models.Session19_Blob(); }
            else if( nSessionIndex == 19)
            { pRetVal = new Models.Session20_Blob(); }
            else if( nSessionIndex == 20)
            { pRetVal = new Models.Session21_Blob(); }
            else if( nSessionIndex == 21)
            { pRetVal = new Models.Session22_Blob(); }
            else if( nSessionIndex == 22)
            { pRetVal = new Models.Session23_Blob(); }
            else if( nSessionIndex == 23)
            { pRetVal = new Models.Session24_Blob(); }
            else if( nSessionIndex == 24)
            { pRetVal = new Models.Session25_Blob(); }
            else if( nSessionIndex == 25)
            { pRetVal = new Models.Session26_Blob(); }
            else if( nSessionIndex == 26)
            { pRetVal = new Models.Session27_Blob(); }
            else if( nSessionIndex == 27)
            { pRetVal = new Models.Session28_Blob(); }
            else if( nSessionIndex == 28)
            { pRetVal = new Models.Session29_Blob(); }
            else if( nSessionIndex == 29)
            { pRetVal = new Models.Session30_Blob(); }
            else if( nSessionIndex == 30)
            { pRetVal = new Models.Session31_Blob(); }
            else if( nSessionIndex == 31)
            { pRetVal = new Models.Session32_Blob(); }

            return pRetVal;
        }

        /// <summary>
        /// Gets a session model from a Session Data row recordvData.
        /// </summary>
        /// <returns>The session model.</returns>
        /// <param name="nSessionIndex">N session index.</param>
        /// <param name="vData">V data.</param>
        public static Models.Session getSessionModel(int nSessionIndex, FieldProps[] pFieldData)
        {
            if( nSessionIndex < 0 || pFieldData == null || pFieldData.Length == 0 )
            { return null; }

            // The check above rejects only negative indexes. An index above 31 gives null here,
            // and GetType() below then throws NullReferenceException, so callers must keep the
            // index within 0–31.
            Models.Session pRetVal = getModelForSession(nSessionIndex);
            foreach( FieldProps prop in pFieldData )
            {
                foreach( PropertyInfo pModelProp in pRetVal.GetType().GetTypeInfo().GetProperties() )
                {
                    // Names match exactly and case-sensitively. FieldProps with no matching
                    // property are ignored.
                    if( pModelProp.Name.Equals(prop.name) )
                    {
                        if( pModelProp.PropertyType == typeof(int) )
                        {
                            // int.Parse throws FormatException for empty or non-numeric text and
                            // ArgumentNullException for null, and nothing here catches either.
                            pModelProp.SetValue( pRetVal, int.Parse( prop.value ) );
                        }
                        else if( pModelProp.PropertyType == typeof(int?) )
                        {
                            // int.Parse is used for int? as well, so an empty value throws rather
                            // than setting the property to null.
                            pModelProp.SetValue( pRetVal, int.Parse( prop.value ) );
                        }
                        else
                        {
                            // Every other property type receives the raw string. A property of any
                            // type other than string makes SetValue throw ArgumentException.
                            pModelProp.SetValue( pRetVal, prop.value );
                        }
                    }
                } // end of inner-loop
            } // end of outer-loop

            return pRetVal;
        }

        /// <summary>
        /// Gets a list of MIROLIX_Blob objects from a Session Data row recordvData. Fields that are of blob type will be saved in 
        /// a Sessionxx_blob table (where xx is the session index) while the rest of the fields go into Sessionxx table.
        /// Returns null if an exception occurs. If the field is of blob type, the corresponding value in the original pass-in list 
        /// is replaced with the text "[*BLOB*]" so that the case where the field itself is blank can be distinguished from 
        /// the case where the field contains some blob (or rather bit-mapped) data.
        /// </summary>
        /// <returns>The session model.</returns>
        /// <param name="nSessionIndex">N session index.</param>
        /// <param name="vData">V data.</param>
        public static List<Models.Blob> getSessionBlobs(int nSessionIndex, FieldProps[] pFieldData)
        {
            if( nSessionIndex < 0 || pFieldData == null || pFieldData.Length == 0 )
            { return null; }

            List<Models.Blob> lstRetVal = new List<Models.Blob>();

            try
            {
                foreach( FieldProps prop in pFieldData )
                {
                    // Only "1" marks a blob field. A null blob flag throws NullReferenceException,
                    // which is caught below and makes the whole call return null.
                    if( prop.blob.Equals("1") )
                    {
                        // this is a blob field, so get the corresponding blob model
                        Models.Blob pModel = getModelForBlob(nSessionIndex);
                        // Each blob field gets its own new model. Only non-empty values produce an
                        // entry in the list.
                        if( !string.IsNullOrEmpty(prop.value) )
                        {
                            pModel.blob            = prop.value;
                            pModel.field_index     = prop.field_index.ToString();
                            lstRetVal.Add(pModel);

                            // replace content of blob data with a text description in original prop
                            prop.value = "[*BLOB*]";
                        }
                        else
                        {
                            // The lowercase marker records a blob field that was blank, while the
                            // uppercase one records data that was moved into the list. Both
                            // overwrite the caller's own FieldProps, so the array passed in holds
                            // markers afterwards.
                            prop.value = "[*blob*]";
                        }
                    }
                } // end of for-loop
            }
            catch( Exception exc )
            {
                // A failure returns null rather than a partial list, but markers written before
                // the failure stay in place. An empty list means no blob values were found.
                lstRetVal = null;
            }

            return lstRetVal;
        }

        /// <summary>
        /// Gets a list of Blob objects from a Session Data row record vData. Fields that are of blob type will be saved in 
        /// a Sessionxx_blob table (where xx is the session index) while the rest of the fields go into Sessionxx table.
        /// Returns null if an exception occurs. If the field is of blob type, the corresponding value in the original pass-in list 
        /// is replaced with the text "[*BLOB*]" so that the case where the field itself is blank can be distinguished from 
        /// the case where the field contains some blob (or rather bit-mapped) data.
        /// </summary>
        /// <returns>The session model.</returns>
        /// <param name="nSessionIndex">N session index.</param>
        /// <param name="vData">V data.</param>
        public static List<Models.Blob> getSessionBlobs(int nSessionIndex, DataRow pFieldData)
        {
            if( nSessionIndex < 0 || pFieldData == null )
            { return null; }

            List<Models.Blob> lstRetVal = new List<Models.Blob>();

            try
            {
                foreach( DataColumn pCol in pFieldData.Table.Columns )
                {
                    eMIROLIX_ColExtendedProps_TPDataTypes eFieldType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
                    // Columns without a "datatype" property count as Text and are never treated as
                    // blobs; only Signature and Image are.
                    if( pCol.ExtendedProperties.Contains( "datatype" ) )
                    {
                        eFieldType = (eMIROLIX_ColExtendedProps_TPDataTypes)pCol.ExtendedProperties["datatype"];
                    }
                    if( eFieldType.Equals( eMIROLIX_ColExtendedProps_TPDataTypes.Signature ) ||
                        eFieldType.Equals( eMIROLIX_ColExtendedProps_TPDataTypes.Image ) )
                    {
                        // this is a blob field, so get the corresponding blob model
                        Models.Blob pModel = getModelForBlob(nSessionIndex);
                        // A value that is not a string (including DBNull) reads as null here. It
                        // is handled as blank and gets the lowercase marker.
                        string      sValue = pFieldData[pCol.ColumnName] as string;
                        if( !string.IsNullOrEmpty(sValue) )
                        {
                            pModel.blob            = sValue;
                            // A blob column with a value must carry the "fieldindex" property (the
                            // same key as EXTENDED_PROPERTY_FIELD_INDEX). Without it this throws,
                            // the exception is caught, and the call returns null.
                            pModel.field_index     = pCol.ExtendedProperties["fieldindex"].ToString();
                            lstRetVal.Add(pModel);

                            // replace content of blob data with a text description in original prop
                            pFieldData[pCol.ColumnName] = "[*BLOB*]";
                        }
                        else
                        {
                            // Writing a marker requires the column to accept a string. Otherwise
                            // the exception is caught and null is returned.
                            pFieldData[pCol.ColumnName] = "[*blob*]";
                        }
                    }
                } // end of for-loop
            }
            catch( Exception exc )
            {
                lstRetVal = null;
            }

            return lstRetVal;
        }


        /// <summary>
        /// Gets a session blob model from a Session Data row recordvData.
        /// This method is meant to be called in the case where the user supplies a specific blob value to be saved for a 
        /// specific blob field for a session record. Therefore he needs to supply four args: 
        /// 	nSessionIndex:	The session to which the record belongs to.
        /// 	nRecordIndex:	The record to which the blob belongs to.
        /// 	nFieldIndex:	The field to which the blob belongs to.
        /// 	vData:			An array of strings of the form "[ <ignored> ][ <ignored> ] <value>". The first two elements of this value 
        /// 					string are ignored. The first element actually represents the ordinal position of the field. The second 
        /// 					element represents field name. The third and final element is the actual blob data (for instance, the base64 
        /// 					encoding of some image data) that is to be saved to the database.
        ///		Sample call to this method: updateSessionBlob(0, 1, 20, [ 20, "Sign", blobValue ] ), implying this is to apply to the 1st
        ///		session, the 2nd record in the session, the 21st field in the record (i.e data row), and the last argument represents an array
        ///		whose first element is refers to just another index of the field (hence ignored), the 2nd element refers to the field name (again
        ///		ignored), and the 3rd (and final) element contains the actual blob data.
        /// </summary>
        /// <returns>The session blob model.</returns>
        /// <param name="nSessionIndex">N session index.</param>
        /// <param name="vData">V data.</param>
        public static Models.Blob getSessionBlobModel(int nSessionIndex, FieldProps[] pFieldData)
        {
            if (nSessionIndex < 0 || pFieldData == null || pFieldData.Length == 0 )
            { return null; }

            // Properties are matched and parsed by the same rules as in getSessionModel, with the
            // same 0–31 limit on the index.
            Models.Blob pRetVal = getModelForBlob(nSessionIndex);
            foreach( FieldProps prop in pFieldData )
            {
                foreach( PropertyInfo pModelProp in pRetVal.GetType().GetTypeInfo().GetProperties() )
                {
                    if( pModelProp.Name.Equals(prop.name) )
                    {
                        if( pModelProp.PropertyType == typeof(int) )
                        {
                            pModelProp.SetValue( pRetVal, int.Parse( prop.value ) ); 
                        }
                        else if( pModelProp.PropertyType == typeof(int?) )
                        {
                            pModelProp.SetValue( pRetVal, int.Parse( prop.value ) );
                        }
                        else
                        {
                            pModelProp.SetValue( pRetVal, prop.value );
                        }
                    }
                } // end of inner-loop
            } // end of outer-loop

            return pRetVal;
        }

        /// <summary>
        /// Gets the filter type from json value.
        /// </summary>
        /// <returns>The filter type from json.</returns>
        /// <param name="nJsonFilterType">N json filter type.</param>
        public static eMIROLIX_DataSetFilterType getFilterTypeFromJson(int nJsonFilterType)
        {
            eMIROLIX_DataSetFilterType retVal = eMIROLIX_DataSetFilterType.AND;
            // Only 1 maps to OR; 0 and every other value map to AND.
            switch( nJsonFilterType )
            {
                case 0:
                    retVal = eMIROLIX_DataSetFilterType.AND;
                    break;

                case 1:
                    retVal = eMIROLIX_DataSetFilterType.OR;
                    break;

                default:
                    retVal = eMIROLIX_DataSetFilterType.AND;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Returns a stringified list of fields from the given set of FieldProps.
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_field_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// </summary>
        /// <returns >The field list.</returns>
        /// <param name="aFieldProps">Field properties.</param>
        /// <param name="nSessionIndex">Session index (<0 if working with app state tables)</param>
        public static string getFieldList(FieldProps[] aFieldProps, int nSessionIndex, TPUserDataDbContext pDB)
        {
            string sRetVal="";

            // what follows is just basic string processing, creating a query such as the one below (<some name> is really replaced by an empty string):
            //		SELECT <fieldlist>
            //		FROM Session1 t 
            //		INNER JOIN tp_custom_dropdown_25 dd ON dd.Field8=t.Field8 
            //		INNER JOIN tp_custom_dropdown_26 dd2 ON dd.Field9=t.Field9 
            //		WHERE
            //			t.Field1 = 'NumberValue'
            //		ORDER BY

            foreach( FieldProps prop in aFieldProps )
            {
                string sMappedFieldProp = prop.name;
                if( pDB != null )
                {
                    sMappedFieldProp = pDB.getMappedFieldName(nSessionIndex, sMappedFieldProp);
                }
                // A field whose mapped name is blank is dropped. The rest are joined with bare
                // commas, for example "Field1,Field3". A null array throws.
                if( !string.IsNullOrWhiteSpace(sMappedFieldProp) )
                {
                    // add a comma if needed to separate out fields
                    if( !string.IsNullOrWhiteSpace(sRetVal) )
                    {
                        sRetVal += ",";
                    }
                    // Now add the field by itself or with its table name
                    sRetVal += sMappedFieldProp;
                } // end of if-block
            } // end of for-loop
            return sRetVal;
        }


        /// <summary>
        /// Returns a stringified list of filters from the given set of FilterProps.
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_field_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// The nFilterType defines the type of operator to apply between different filters. In the current codebase,
        /// the only good values for nFilterType are 0 (indicating the AND operator should be used) and 1 (indicating
        /// the OR operator should be used). Any other value will be treated as the AND operator.
        /// The bIncludeWHERE parameter determines if this method will prefix the given where clause with the SQL keyword WHERE. 
        /// </summary>
        /// <returns>The where clause.</returns>
        /// <param name="pFilterProps">Field filter.</param>
        /// <param name="nFilterType">N filter type.</param>
        /// <param name="bIncludeWHERE">If set to <c>true</c> b include where.</param>
        public static string getWhereClause(FilterProps[] aFilterProps, int nSessionIndex, int nFilterType, TPUserDataDbContext pDB, bool bIncludeWHERE, MIROLIX_Session_Core pSession = null)
        {
            string sRetVal="";

            // what follows is just basic string processing, creating a query such as the one below (<some name> is really replaced by an empty string):
            //		SELECT <fieldlist>
            //		FROM <table name>
            //		WHERE
            //			<colName> <operator> <colValue> "AND"
            //			<colName2> <operator> <colValue2>

            // definition of what type of clause to place between different filters
            string sFilterClause = " AND ";
            if( nFilterType == 1 )
            { sFilterClause = " OR "; }
            else
            { sFilterClause = " AND "; }

            // The separator depends on this flag and not on sRetVal. sRetVal may already hold "
            // WHERE " before any filter text, and testing it would put AND/OR straight after
            // WHERE.
            bool bMoreThanOneFilter = false;
            foreach( FilterProps prop in aFilterProps)
            {
                string sMappedFieldProp = prop.name;
                if( pDB != null )
                {
                    sMappedFieldProp = pDB.getMappedFieldName(nSessionIndex, sMappedFieldProp);
                }
                if( !string.IsNullOrWhiteSpace(sMappedFieldProp) )
                {
                    // what follows is just basic string processing, adding WHERE field filters to the search query
                    // First add the WHERE keyword if needed
                    if( string.IsNullOrEmpty(sRetVal) )
                    {
                        // WHERE is added as soon as the first mapped filter is reached, before it
                        // is known whether that filter writes any text. If every filter is later
                        // dropped (for example, numeric fields with unparseable values), the
                        // result is " WHERE " alone.
                        if( bIncludeWHERE )
                        { sRetVal += " WHERE "; }
                    }
                    // Assume the equality operator if given operator is empty string
                    if( string.IsNullOrEmpty( prop.@operator ) )
                    {
                        prop.@operator = "=";
                    }
                    // The normalized operator is written back into the caller's FilterProps.
                    // Unrecognized text becomes "=", so only the listed operators ever reach the
                    // SQL.
                    prop.@operator = _getSqlFilterOperator( prop.@operator );

                    // Now see if this value is actually numeric on a string field
                    // otherwiste strings can reject equal signs in "double" comparisons
                    bool bIsTextBased = true;

                    // Without pSession, or when no field has this f_idx, the filter is treated as
                    // text and its value is quoted.
                    if (pSession != null)
                    {
                        MIROLIX_Field pSelectedField = pSession.getFieldByFieldIndex(prop.f_idx);
                        if (pSelectedField != null)
                        {
                            if (pSelectedField.DataType.Equals(eMIROLIX_DataType.Number))
                            {
                                bIsTextBased = false;
                            }
                        }
                    }

                    if (bIsTextBased)
                    {
                        // now add the field name (for this filter prop)
                        if (bMoreThanOneFilter)
                        {
                            sRetVal += sFilterClause;
                        }
                        // For example, name "Field2", operator "LIKE" and value "O'Br%" give "
                        // Field2 LIKE 'O''Br%' ". The column name is written unquoted, so it has
                        // to be a plain identifier.
                        sRetVal += string.Format(" {0} {1} '{2}' ", sMappedFieldProp, prop.@operator, _escapeSqlLiteral(prop.value));
                        bMoreThanOneFilter = true;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(prop.value))
                        {
                            float dummyvalue = 0;
                            // The value is parsed with invariant culture and the Float style.
                            // "2.5" and "-1e3" parse, but "2,5" does not, and then this filter
                            // adds nothing at all.
                            bool canConvert = float.TryParse(prop.value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dummyvalue);
                            if (canConvert)
                            {
                                if (bMoreThanOneFilter)
                                {
                                    sRetVal += sFilterClause;
                                }

                                // CAST makes the comparison numeric. As text, '10' sorts below
                                // '9'; as numbers, 10 > 9. The text as typed is emitted, not the
                                // parsed float, so "2.50" is not rounded to float precision. It is
                                // unquoted, and the TryParse above is what limits it to numeric
                                // text.
                                sRetVal += string.Format(" CAST({0} AS FLOAT) {1} {2} ", sMappedFieldProp, prop.@operator, prop.value);
                                bMoreThanOneFilter = true;
                            }
                        }
                        else
                        {
                            // An empty value on a numeric field turns "=" into IS NULL and "<>"
                            // into IS NOT NULL. Any other operator, including "!=", adds nothing.
                            if (!string.IsNullOrEmpty(prop.@operator) && prop.@operator.Equals("="))
                            {
                                if (bMoreThanOneFilter)
                                {
                                    sRetVal += sFilterClause;
                                }
                                sRetVal += string.Format(" CAST({0} AS FLOAT) {1} ", sMappedFieldProp, @"IS NULL");
                                bMoreThanOneFilter = true;
                            }
                            else if (!string.IsNullOrEmpty(prop.@operator) && prop.@operator.Equals("<>"))
                            {
                                if (bMoreThanOneFilter)
                                {
                                    sRetVal += sFilterClause;
                                }
                                sRetVal += string.Format(" CAST({0} AS FLOAT) {1} ", sMappedFieldProp, @"IS NOT NULL");
                                bMoreThanOneFilter = true;
                            }
                        }
                    }
                } // end of if-block
            } // end of for-loop
            return sRetVal;
        }

        /// <summary>
        /// Returns a stringified list of filters from the given set of MIROLIX_DataSetFilter.
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_dropdown_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// The nFilterType defines the type of operator to apply between different filters. In the current codebase,
        /// the only good values for nFilterType are 0 (indicating the AND operator should be used) and 1 (indicating
        /// the OR operator should be used). Any other value will be treated as the AND operator.
        /// The bIncludeWHERE parameter determines if this method will prefix the given where clause with the SQL keyword WHERE. 
        /// </summary>
        /// <returns>The where clause.</returns>
        /// <param name="aFilters">Field filters</param>
        /// <param name="nFilterType">filter type for joining multiple filters</param>
        /// <param name="nSessionIndex">Session index (<0 if working with app state tables)</param>
        /// <param name="bIncludeWHERE">If set to <c>true</c> b include where.</param>
        public static string getWhereClause(List<MIROLIX.Data.Core.MIROLIX_DataSetFilter> aFilters, int nSessionIndex, int nFilterType, TPUserDataDbContext pDB, bool bIncludeWHERE)
        {
            string sRetVal="";
            string sTableFieldOpenQualifier = "";
            string sTableFieldCloseQualifier = "";

            try 
            {
                // A null or empty list returns "" even when bIncludeWHERE is true.
                if( aFilters == null || aFilters.Count <= 0 )
                { return sRetVal; }

                // WHERE is added before any filter is checked. A list that holds only null
                // entries, or filters without a FilterField, returns " WHERE " on its own.
                if( bIncludeWHERE )
                { sRetVal += " WHERE "; }

                // The flag is cleared only after a usable filter is written, so skipped entries
                // never produce a leading AND/OR.
                bool bFirstFilter = true;
                string sOper = " AND ";
                if( nFilterType == 1 )
                { sOper = " OR "; }

                foreach( MIROLIX.Data.Core.MIROLIX_DataSetFilter pFilter in aFilters )
                {
                    if( pFilter != null && pFilter.FilterField != null )
                    {
                        // Both qualifiers are empty strings, so column names come out unqualified.
                        // They are set on each filter before getFilterExpression builds its text,
                        // and are reused in the IS NULL tails below.
                        pFilter.TableFieldOpenQualifier  = sTableFieldOpenQualifier;
                        pFilter.TableFieldCloseQualifier = sTableFieldCloseQualifier;

                        if( !bFirstFilter )
                        { sRetVal += sOper; }

                        // A null or empty FilterValue counts as a request that also covers NULL
                        // columns.
                        bool bAcceptNull = pFilter.FilterValue == null || 
                                           pFilter.FilterValue.Equals("") || 
                                           pFilter.FilterValue.Length == 0;

                        // In case of NULL and non-NULL values, enclose the filter in parentheses
                        if( bAcceptNull || 
                            pFilter.ComparisonOperator.Equals(eMIROLIX_ComparisonOperator.Not_Equal) )
                        {
                            // The parentheses keep the inner OR/AND tail from binding to the
                            // operator that joins this filter to the next one. For example, " a =
                            // 1 AND ( b <> 'x' OR b IS NULL ) " instead of " a = 1 AND b <> 'x' OR
                            // b IS NULL ".
                            sRetVal += " ( " ;
                        }

                        if( pDB != null )
                        {
                            // The mapped name overwrites the filter's own ColumnName. The caller's
                            // filter keeps the mapped name after this call, and the IS NULL tails
                            // below use it.
                            pFilter.FilterField.ColumnName = pDB.getMappedFieldName(nSessionIndex, pFilter.FilterField.ColumnName);
                        }

                        sRetVal += pFilter.getFilterExpression();
                        
                        // This repeats the test that opened the parenthesis, so every " ( " gets
                        // its " )". The two conditions must stay identical or the statement is
                        // left with unbalanced parentheses.
                        if( bAcceptNull || 
                            pFilter.ComparisonOperator.Equals(eMIROLIX_ComparisonOperator.Not_Equal))
                        {
                            // For empty strings or string representation of NULL, include the EXACT (the field name is exactly the expression)
                            // or PREFIXED (prepended with some table prefix followed by period/dot) case
                            if( pFilter.ComparisonOperator.Equals(eMIROLIX_ComparisonOperator.Not_Equal) )
                            {
                                // Not_Equal with a value such as 'x' becomes "( <expr> OR col IS
                                // NULL )", because in SQL col <> 'x' is not true for a NULL column
                                // and those rows would be lost. Not_Equal with an empty value
                                // becomes "( <expr> AND col IS NOT NULL )", which excludes NULL
                                // rows as well as empty ones.
                                if( bAcceptNull )
                                { 
                                    sRetVal += " AND " + sTableFieldOpenQualifier + pFilter.FilterField.ColumnName + sTableFieldCloseQualifier + " IS NOT NULL )"; 
                                }
                                else
                                { 
                                    sRetVal += " OR " + sTableFieldOpenQualifier + pFilter.FilterField.ColumnName + sTableFieldCloseQualifier + " IS NULL )";
                                }
                            }
                            else if( pFilter.ComparisonOperator.Equals(eMIROLIX_ComparisonOperator.Equal) ||
                                pFilter.ComparisonOperator.Equals(eMIROLIX_ComparisonOperator.LIKE) )
                            {
                                // Equal or LIKE with an empty value also matches NULL, so blank
                                // and NULL columns are treated alike.
                                sRetVal += " OR " + sTableFieldOpenQualifier + pFilter.FilterField.ColumnName + sTableFieldCloseQualifier + " IS NULL )";
                            }
                            else
                            {
                                // Any other operator with an empty value only closes the
                                // parenthesis and adds no NULL test.
                                sRetVal += " )";
                            }
                        }

                        bFirstFilter = false;
                    }
                } // end of for-loop
            } // end of try-block
            catch( Exception exc )
            {
                // a bare WHERE fails the statement, so it never runs without the filters it was given
                sRetVal = " WHERE ";
            }

            return sRetVal;
        }

        /// <summary>
        /// Returns a stringified list of filters from the given set of data columns within the given data row and the corresponding table actually stored in this row.
        /// IMPORTANT: If you need to match the primary key (which is NOT the first column, i.e. columns[0], but rather the second column columns[1], the calling
        /// function must perform this operation and just pass in the  columns with the [0]th column set as PRIMARY KEY in the column extended properties of this column,
        /// i.e. EXTENDED_PROPERTY_PRIMARY_KEY.
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_dropdown_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// The nFilterType defines the type of operator to apply between different filters. In the current codebase,
        /// the only good values for nFilterType are 0 (indicating the AND operator should be used) and 1 (indicating
        /// the OR operator should be used). Any other value will be treated as the AND operator.
        /// The bIncludeWHERE parameter determines if this method will prefix the given where clause with the SQL keyword WHERE. 
        /// </summary>
        /// <returns>The where clause.</returns>
        /// <param name="aFilterProps">The columns containing the filter values.</param>
        /// <param name="pRow">The data row to get the actual filter values that will appear in the generated SQL statement.</param>
        /// <param name="nFilterType">Filter type.</param>
        /// <param name="bIncludeWHERE">If set to <c>true</c> includes WHERE clause prefix keyword WHERE.</param>
        public static string getWhereClause(List<System.Data.DataColumn> aFilterProps, DataRow pRow, int nSessionIndex, int nFilterType, TPUserDataDbContext pDB, bool bIncludeWHERE)
        {
            string sRetVal=""; 

            foreach( System.Data.DataColumn pColumn in aFilterProps )
            {
                string sColumnName = pColumn.ColumnName;
                string sColumnValue = "";
                if( pRow.Table.Columns.Contains(sColumnName) )
                {
                    // Convert.ToString turns DBNull into "". A NULL value therefore filters as "=
                    // ''", which in SQL does not match NULL columns.
                    sColumnValue = Convert.ToString(pRow[ sColumnName ]);
                }
                else if( pColumn.ExtendedProperties.Contains( EXTENDED_PROPERTY_FIELD_INDEX ) )
                {
                    // This is the fallback when the row's table has no column by this name:
                    // fieldindex is used as an ordinal into the row. The property must be a boxed
                    // int, and an out-of-range index throws; nothing here catches either
                    // exception.
                    int nIndex = (int)(pColumn.ExtendedProperties[ EXTENDED_PROPERTY_FIELD_INDEX ]);
                    sColumnValue = Convert.ToString(pRow[ nIndex ]);
                }
                else
                {
                    continue;
                }

                // The value is read before the name is mapped, because the row uses the unmapped
                // column name.
                if( pDB != null )
                {
                    sColumnName = pDB.getMappedFieldName(nSessionIndex, sColumnName);
                }
                if( !string.IsNullOrWhiteSpace(sColumnName) )
                {
                    // what follows is just basic string processing, adding WHERE field filters to the search query
                    // First add the WHERE keyword if needed
                    if( !string.IsNullOrEmpty(sRetVal) )
                    {
                        // A filter type of 1 joins columns with OR; any other value joins them
                        // with AND.
                        if( nFilterType == 1 )
                        { sRetVal += " OR "; }
                        else
                        { sRetVal += " AND "; }
                    }
                    else if( bIncludeWHERE )
                    {
                        sRetVal += " WHERE ";
                    }

                    // now add the field name (for this filter prop)
                    sRetVal += string.Format(" {0} {1} '{2}' ", sColumnName, "=", _escapeSqlLiteral(sColumnValue));
                }
            } // end of for-loop
            return sRetVal;
         }

        /// <summary>
        /// Gets the filters as sql string (that along with "WHERE" clause can be added to any SQL Query we want).
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_dropdown_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// The eFilterType defines the type of operator to apply between different filters (OR or AND).
        /// The bIncludeWHERE parameter determines if this method will prefix the given where clause with the SQL keyword WHERE. 
        /// </summary>
        /// <returns>The filters as sql.</returns>
        /// <param name="aFilters">Filters.</param>
        /// <param name="eFilterType">Type of filter to apply between each successive filter.</param>
        /// <param name="bIsDropDownTable">Whether the data needs to be filtered on drop-down tables, or not.</param>
        /// <param name="bIncludeWHERE">If set to <c>true</c> include where keyword at the beginning of the new sql string.</param>
        public static string getFiltersAsSql(List<MIROLIX.Data.Core.MIROLIX_DataSetFilter> aFilters, eMIROLIX_DataSetFilterType eFilterType, int nSessionIndex, bool bIsDropDownTable, TPUserDataDbContext pDB, bool bIncludeWHERE, MIROLIX_Session_Core pSession)
        {
            string sRetVal="";
            foreach( MIROLIX.Data.Core.MIROLIX_DataSetFilter pFilter in aFilters )
            {
                // There is no null check or try block here. A null list, element or FilterField
                // throws NullReferenceException to the caller.
                string sColumnName = pFilter.FilterField.ColumnName;

                if( pDB != null )
                {
                    // The drop-down flag is passed on, so drop-down tables are mapped through
                    // their own lookup.
                    sColumnName = pDB.getMappedFieldName(nSessionIndex, sColumnName, bIsDropDownTable);
                }
                if( !string.IsNullOrWhiteSpace(sColumnName) )
                {
                    // what follows is just basic string processing, adding WHERE field filters to the search query
                    // First add the WHERE keyword if needed
                    if( !string.IsNullOrEmpty(sRetVal) )
                    {
                        // WHERE and the first filter's text are added in the same pass, and every
                        // mapped filter appends text. A non-empty sRetVal therefore always means a
                        // filter is already present.
                        if( eFilterType.Equals(eMIROLIX_DataSetFilterType.OR) )
                        { sRetVal += " OR "; }
                        else
                        { sRetVal += " AND "; }
                    }
                    else if( bIncludeWHERE )
                    {
                        sRetVal += " WHERE ";
                    }

                    // Now see if this value is actually numeric on a string field
                    // otherwiste strings can reject equal signs in "double" comparisons
                    bool bIsTextBased = true;

                    if (pSession != null)
                    {
                        MIROLIX_Field pSelectedField = pSession.getFieldByFieldIndex(pFilter.FieldIndex);
                        if (pSelectedField != null)
                        {
                            if (pSelectedField.DataType.Equals(eMIROLIX_DataType.Number))
                            {
                                bIsTextBased = false;
                            }
                        }
                    }

                    if (bIsTextBased)
                    {
                        // now add the field name (for this filter prop)
                        sRetVal += string.Format(" {0} {1} '{2}' ", sColumnName, _getSqlFilterOperator(pFilter.ComparisonOperator), _escapeSqlLiteral(pFilter.FilterValue) );
                    }
                    else
                    {
                        float fFilterValue = 0;
                        if (float.TryParse(pFilter.FilterValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fFilterValue))
                        {
                            // Numeric text is emitted unquoted, exactly as typed.
                            sRetVal += string.Format(" CAST({0} AS FLOAT) {1} {2} ", sColumnName, _getSqlFilterOperator(pFilter.ComparisonOperator), pFilter.FilterValue);
                        }
                        else
                        {
                            // Unlike the FilterProps overload, an unparseable value is kept as a
                            // quoted string rather than dropped. An empty value therefore yields "
                            // CAST(col AS FLOAT) = '' ".
                            sRetVal += string.Format(" CAST({0} AS FLOAT) {1} '{2}' ", sColumnName, _getSqlFilterOperator(pFilter.ComparisonOperator), _escapeSqlLiteral(pFilter.FilterValue));
                        }
                    }
                }
            } // end of for-loop
            return sRetVal;
        }

        /// <summary>
        /// Escapes a value that is to be placed inside a quoted SQL string literal.
        /// </summary>
        /// <returns>The escaped value (empty string for null).</returns>
        /// <param name="sValue">The value to escape.</param>
        private static string _escapeSqlLiteral(string sValue)
        {
            // For example, O'Brien becomes O''Brien, and null becomes "".
            return ( sValue ?? "" ).Replace( "'", "''" );
        }

        /// <summary>
        /// Returns the SQL comparison operator matching the given operator text, or "=" if it is not a known operator.
        /// </summary>
        /// <returns>The sql filter operator.</returns>
        /// <param name="sOperator">The operator text.</param>
        private static string _getSqlFilterOperator(string sOperator)
        {
            // The operator is trimmed and matched case-insensitively, and the canonical spelling
            // is returned: " like " gives "LIKE", and "!=" stays "!=". Null, empty and unknown
            // text give "=".
            string sOper = ( sOperator ?? "" ).Trim();
            foreach( string sKnown in new string[] { "=", "<>", "!=", "<", ">", "<=", ">=", "LIKE", "NOT LIKE" } )
            {
                if( sKnown.Equals( sOper, StringComparison.OrdinalIgnoreCase ) )
                { return sKnown; }
            }
            return "=";
        }

        /// <summary>
        /// Returns the SQL sort direction (ASC or DESC) matching the given text, or an empty string otherwise.
        /// </summary>
        /// <returns>The sql sort order.</returns>
        /// <param name="sOrder">The sort order text.</param>
        private static string _getSqlSortOrder(string sOrder)
        {
            // Unknown text returns "", which leaves the direction to SQL's default ascending
            // order.
            string sValue = ( sOrder ?? "" ).Trim();
            if( sValue.Equals( "ASC", StringComparison.OrdinalIgnoreCase ) )
            { return "ASC"; }
            if( sValue.Equals( "DESC", StringComparison.OrdinalIgnoreCase ) )
            { return "DESC"; }
            return "";
        }

        /// <summary>
        /// Helper function that converts an enumerated type value to a string representation that can be used in formulating where clauses
        /// in SQL queries.
        /// </summary>
        /// <returns>The sql filter operator.</returns>
        /// <param name="eComp">E comp.</param>
        private static string _getSqlFilterOperator(eMIROLIX_ComparisonOperator eComp)
        {
            // Enum values not listed below produce "=".
            string sRetVal = "=";
            switch( eComp )
            {
                case eMIROLIX_ComparisonOperator.Equal:
                    sRetVal = "=";
                break;
                case eMIROLIX_ComparisonOperator.Not_Equal:
                    sRetVal = "<>";
                break;
                case eMIROLIX_ComparisonOperator.LIKE:
                    sRetVal = "LIKE";
                break;
                case eMIROLIX_ComparisonOperator.NOTLIKE:
                    sRetVal = "NOT LIKE";
                break;
                case eMIROLIX_ComparisonOperator.Greater_Than:
                    sRetVal = ">";
                break;
                case eMIROLIX_ComparisonOperator.Greater_Than_Equal:
                    sRetVal = ">=";
                break;
                case eMIROLIX_ComparisonOperator.Less_Than:
                    sRetVal = "<";
                break;
                case eMIROLIX_ComparisonOperator.Less_Than_Equal:
                    sRetVal = "<=";
                break;
                default:
                    sRetVal = "=";
                break;
            }
            return sRetVal;
        }

        /// <summary>
        /// Returns a stringified list of field=field pairs from the given set of FieldProps.
        /// This can be used to form query such as the following (those parts in square brackets will be determined using this function)
        /// 		UPDATE <tableName> 
        /// 		[SET name = @Name, Description = @Description, Hobby = @Hobby, Email = @Email] 
        /// 		WHERE id = @Id
        /// This is the same query format that we will get when we want to call the Procedure API sqlInsertTable.
        /// </summary>
        /// <returns>The field assignment list.</returns>
        /// <param name="aFieldProps">Field properties.</param>
        /// <param name="nSessionIndex">Session index (<0 if working with app state tables).</param>
        public static string getUpdateFieldList(FieldProps[] aFieldProps, int nSessionIndex, bool bIsDropDownTable, TPUserDataDbContext pDB)
        {
            string sRetVal="";

            // what follows is just basic string processing, creating a query such as the one below (<some name> is really replaced by an empty string):
            //		SELECT <fieldlist>
            //		FROM Session1 t 
            //		INNER JOIN tp_custom_dropdown_25 dd ON dd.Field8=t.Field8 
            //		INNER JOIN tp_custom_dropdown_26 dd2 ON dd.Field9=t.Field9 
            //		WHERE
            //			t.Field1 = 'NumberValue'
            //		ORDER BY

            foreach( FieldProps prop in aFieldProps )
            {
                string sMappedFieldProp = prop.name;
                if( pDB != null )
                {
                    sMappedFieldProp = pDB.getMappedFieldName(nSessionIndex, sMappedFieldProp, bIsDropDownTable);
                }
                if( !string.IsNullOrWhiteSpace(sMappedFieldProp) )
                {
                    // add a comma if needed to separate out fields
                    if( !string.IsNullOrEmpty(sRetVal) )
                    {
                        sRetVal += ",";
                    }
                    else
                    {
                        sRetVal += " SET ";
                    }
                    // Now add the field expression
                    sRetVal += string.Format( " {0} = @{1} ", sMappedFieldProp, sMappedFieldProp );
                } // end of if-block
            } // end of for-loop
            return sRetVal;
        }


        /// <summary>
        /// Returns a stringified list of field=field pairs from the given set of data columns within the given data row and the corresponding 
        /// table actually stored in this row. 
        /// IMPORTANT: If you need to match the primary key (which is NOT the first column, i.e. columns[0], but rather the second column columns[1], the calling
        /// function must perform this operation and just pass in the  columns with the [0]th column set as PRIMARY KEY in the column extended properties of this column,
        /// i.e. EXTENDED_PROPERTY_PRIMARY_KEY.
        /// This can be used to form query such as the following (those parts in square brackets will be determined using this function)
        /// 		UPDATE <tableName> 
        /// 		[SET name = @Name, Description = @Description, Hobby = @Hobby, Email = @Email] 
        /// 		WHERE id = @Id
        /// This is the same query format that we will get when we want to call the Procedure API sqlInsertTable.
        /// </summary>
        /// <returns>The field assignment list.</returns>
        /// <param name="aFieldProps">Field properties.</param>
        /// <param name="nSessionIndex">Session index (<0 if working with app state tables).</param>
        public static string getUpdateFieldList(int nSessionIndex, System.Data.DataRow pRowToInsert, System.Data.DataTable pData, bool bIsDropDownTable, TPUserDataDbContext pDB)
        {
            string sRetVal="";
            foreach( System.Data.DataColumn pColumn in pData.Columns )
            {
                // we want only columns whose datarow value is NOT System.DBNull.Value because we don't want such field names to 
                // be included (because we don't want the corresponding db column values to be set on update, i.e. we want such
                // columns to remain untouched)
                if( pRowToInsert[pColumn.ColumnName] != System.DBNull.Value )
                {
                    foreach( System.Data.DataColumn pOriginalColumn in pRowToInsert.Table.Columns )
                    {
                        // The name match is ordinal and case-sensitive, and columns with a blank
                        // name are skipped.
                        if( pOriginalColumn.ColumnName.Equals(pColumn.ColumnName) && 
                            !string.IsNullOrWhiteSpace(pColumn.ColumnName) )
                        {
                            // If the pass-in datatable were, for instance, DataTable.DefaultView.Table or DataTable.DefaultView.ToTable(), 
                            // the underlying columns in these tables would 
                            // be out of syne, meaning that we should consider not only the column names but also the column indexes as well 
                            // when searching for columns in the pass-in data row arg (vData.Table.Columns).
                            // Clearly this is required for 2 reasons, one is that the view may have filtered out some fields, and the other
                            // reason is that column widths may actually also be used in multiple column sorts. Hence, we need to check the
                            // EXTENDED_PROPERTY_FIELD_INDEX field in order to not miss updating the right field.
                            int nIndex = -1;
                            if( pColumn.ExtendedProperties.Contains( EXTENDED_PROPERTY_FIELD_INDEX ) )
                            {
                                nIndex = (int)(pColumn.ExtendedProperties[ EXTENDED_PROPERTY_FIELD_INDEX ]);
                            }

                            // The SQL name is not taken from the column's own name. It is rebuilt
                            // from the fieldindex extended property as a one-based "Field" name,
                            // so fieldindex 0 gives "Field1" and 4 gives "Field5". A column
                            // without the property keeps index -1 and becomes "Field0". The cast
                            // needs the property to hold a boxed int; any other type throws
                            // InvalidCastException.
                            string sMappedFieldProp = string.Format("Field{0}", nIndex+1);
                            if( pDB != null )
                            {
                                sMappedFieldProp = pDB.getMappedFieldName(nSessionIndex, sMappedFieldProp, bIsDropDownTable);
                            }
                            if( !string.IsNullOrWhiteSpace(sMappedFieldProp) )
                            {
                                // add a comma if needed to separate out fields
                                if( !string.IsNullOrEmpty(sRetVal) )
                                {
                                    sRetVal += ",";
                                }
                                else
                                {
                                    sRetVal += " SET ";
                                }
                                // Now add the field expression
                                sRetVal += string.Format( " {0} = @{1} ", sMappedFieldProp, sMappedFieldProp );
                            }
                        }
                    }
                }
            } // end of for-loop
            return sRetVal;
         }

        /// <summary>
        /// Returns a list of parameters/arguments.
        /// IMPORTANT: Pass in FieldProps as an actual array (containing the desired number of array elements). This will allow proper scoping of the
        /// FieldProps and not cause dangling pointers or access of unallocated structure types. This is important when supplying values received from
        /// client-side in the POST request body, in the form of JSON dataString.
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_field_map or tp_core_field_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// </summary>
        /// <returns>The properly initialized parameter argument list instance.</returns>
        /// <param name="aFieldProps">Field properties. IMPORTANT: Must be an array whose elements have been initialized, see above.</param>
        /// <param name="nSessionIndex">Session index (<0 if working with app state table).</param>
        public static IEnumerable<DbParameter> GetAppStateParameterList(FieldProps[] aFieldProps, int nSessionIndex, TPCoreDataDbContext pDB)
        {
            List<DbParameter> lstParams = new List<DbParameter>();;
            foreach( FieldProps prop in aFieldProps )
            {
                string sMappedFieldName = prop.name;
                // App-state names are not mapped. Each parameter is named "@" plus prop.name, and
                // blank names are skipped.
                if( !string.IsNullOrWhiteSpace(sMappedFieldName) )
                {
                    DbParameter pParam = new SqliteParameter("@" + sMappedFieldName, prop.value);
                    lstParams.Add(pParam);
                } // end of if-block
            } // end of for-loop

            return lstParams;
        }


        /// <summary>
        /// Returns a list of parameters/arguments.
        /// IMPORTANT: Pass in FieldProps as an actual array (containing the desired number of array elements). This will allow proper scoping of the
        /// FieldProps and not cause dangling pointers or access of unallocated structure types. This is important when supplying values received from
        /// client-side in the POST request body, in the form of JSON dataString.
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_field_map or tp_core_field_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// </summary>
        /// <returns>The properly initialized parameter argument list instance.</returns>
        /// <param name="aFieldProps">Field properties. IMPORTANT: Must be an array whose elements have been initialized, see above.</param>
        /// <param name="nSessionIndex">Session index (<0 if working with app state table).</param>
        public static IEnumerable<DbParameter> GetParameterList(FieldProps[] aFieldProps, int nSessionIndex, TPUserDataDbContext pDB)
        {
            List<DbParameter> lstParams = new List<DbParameter>();;
            foreach( FieldProps prop in aFieldProps )
            {
                string sMappedFieldName = prop.name;
                if( pDB != null )
                {
                    sMappedFieldName = pDB.getMappedFieldName(nSessionIndex, sMappedFieldName);
                }
                // A blank mapped name is skipped, as in getFieldList and getUpdateFieldList, so
                // the parameters line up with the names in those lists.
                if( !string.IsNullOrWhiteSpace(sMappedFieldName) )
                {
                    // With pDB the parameter is built by pDB.getDbParameter; without it, a
                    // SqliteParameter named "@" plus the field name is used.
                    DbParameter pParam = pDB != null ? pDB.getDbParameter(sMappedFieldName, prop.value) : new SqliteParameter("@" + sMappedFieldName, prop.value);
                    lstParams.Add(pParam);
                } // end of if-block
            } // end of for-loop

            return lstParams;
        }

        /// <summary>
        /// Returns a list of parameters/arguments corresponding to the assignment field lists from the given data row. 
        /// This can be used to form query such as the following (those parts in square brackets will be determined using this function)
        /// 		UPDATE <tableName> 
        /// 		SET [name = @Name, Description = @Description, Hobby = @Hobby, Email = @Email] 
        /// 		WHERE id = @Id
        /// IMPORTANT: If you need to match the primary key (which is NOT the first column, i.e. columns[0], but rather the second column columns[1], the calling
        /// function must perform this operation and just pass in the  columns with the [0]th column set as PRIMARY KEY in the column extended properties of this column,
        /// i.e. EXTENDED_PROPERTY_PRIMARY_KEY.
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_dropdown_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// </summary>
        /// <returns>The properly initialized parameter argument list instance.</returns>
        /// <param name="aFieldProps">Field properties. IMPORTANT: Must be an array whose elements have been initialized, see above.</param>
        /// <param name="nSessionIndex">Session index (<0 if working with app state table).</param>
        public static IEnumerable<DbParameter> GetParameterList(int nSessionIndex, System.Data.DataRow pRowToInsert, System.Data.DataTable pData, TPUserDataDbContext pDB)
        {
            List<DbParameter> lstParams = new List<DbParameter>();;
            foreach( System.Data.DataColumn pColumn in pData.Columns )
            {
                // we want only columns whose datarow value is NOT System.DBNull.Value because we don't want such field names to 
                // be included (because we don't want the corresponding db column values to be set on update, i.e. we want such
                // columns to remain untouched)
                if( pRowToInsert[pColumn.ColumnName] != System.DBNull.Value )
                {
                    foreach( System.Data.DataColumn pOriginalColumn in pRowToInsert.Table.Columns )
                    {
                        if( pOriginalColumn.ColumnName.Equals(pColumn.ColumnName) )
                        {
                            // NOTE: If the pass-in datatable were, for instance, DataTable.DefaultView.Table or DataTable.DefaultView.ToTable(), 
                            // the underlying columns in these tables would 
                            // be out of syne, meaning that we should consider not only the column names but also the column indexes as well 
                            // when searching for columns in the pass-in data row arg (vData.Table.Columns).
                            // Clearly this is required for 2 reasons, one is that the view may have filtered out some fields, and the other
                            // reason is that column widths may actually also be used in multiple column sorts. Hence, we need to check the
                            // EXTENDED_PROPERTY_FIELD_INDEX field in order to not miss updating the right field.
                            int nIndex = -1;
                            if( pColumn.ExtendedProperties.Contains( EXTENDED_PROPERTY_FIELD_INDEX ) )
                            {
                                nIndex = (int)(pColumn.ExtendedProperties[ EXTENDED_PROPERTY_FIELD_INDEX ]);
                            }

                            // Names are built the same way as in the DataRow overload of
                            // getUpdateFieldList (fieldindex 2 becomes "Field3"), and DBNull
                            // columns are skipped in both. Every "@FieldN" placeholder in that SET
                            // list therefore gets a parameter here, as long as both mappings
                            // return the same name.
                            string sMappedFieldName = string.Format("Field{0}", nIndex+1);
                            if( pDB != null )
                            {
                                sMappedFieldName = pDB.getMappedFieldName(nSessionIndex, sMappedFieldName);
                            }

                            if( !string.IsNullOrWhiteSpace(sMappedFieldName) )
                            {
                                // The row's value object is passed as it is, not converted to a
                                // string.
                                DbParameter pParam = pDB != null ? pDB.getDbParameter(sMappedFieldName, pRowToInsert[pColumn.ColumnName]) : new SqliteParameter("@" + sMappedFieldName, pRowToInsert[pColumn.ColumnName]);
                                lstParams.Add(pParam);
                            }
                        }
                    }
                }
            } // end of for-loop

            return lstParams;
        }

        /// <summary>
        /// Returns a sort clause that can be used with any SQL query. The generated SQL sort clause looks like:
        /// ORDER BY SortProperty DESC OR ASC 
        /// where SortProperty > [x] and [x] ranges from 1 to the number of sort property entities in the given array aSortProps.
        /// If pDB param is passed in but a mapping is not found (in the tp_custom_dropdown_map table) then this method 
        /// simply returns an empty string - the caller must not pass in pDB unless they want such a check to occur.
        /// </summary>
        /// <returns>The sort clause or an empty string if the given parameter was null or it did not contain any valid sorting information.</returns>
        /// <param name="aSortProps">Sort properties - can be null.</param>
        /// <param name="nSessionIndex">Session index (<0 if working with app state tables).</param>
        public static string getSortClause(SortProps[] aSortProps, int nSessionIndex, TPUserDataDbContext pDB)
        {
            string sRetVal="";

            // A null or empty array returns "".
            if( aSortProps == null || aSortProps.Length == 0 )
            { return sRetVal; } 

            foreach( SortProps pSortProp in aSortProps )
            {
                string sMappedFieldName = pSortProp.field;
                if( pDB != null )
                {
                    sMappedFieldName = pDB.getMappedFieldName(nSessionIndex, sMappedFieldName);
                }
                if( !string.IsNullOrWhiteSpace(sMappedFieldName) )
                {
                    // add a comma if needed to separate out fields
                    if( !string.IsNullOrEmpty(sRetVal) )
                    {
                        sRetVal += " , ";
                    }
                    else
                    {
                        sRetVal += " ORDER BY ";
                    }
                    // Now add the field expression
                    sRetVal += string.Format( " {0} {1} ", sMappedFieldName, _getSqlSortOrder(pSortProp.order) );
                } // end of if-block
            } // end of for-loop

            return sRetVal;
        }

        /// <summary>
        /// Returns a limit clause that can be used with any SQL query. The generated SQL sort clause looks like:
        /// LIMIT [paging start], [page size]
        /// where [paging start] and [page size] are both non-negative integral values.
        /// If pDB is null then the empty string is returned.
        /// </summary>
        /// <returns>The limit clause.</returns>
        /// <param name="pLimitProps">Limit properties - can be null.</param>
        /// <param name="pDB">Database context.</param>
        public static string getLimitClause(LimitProps pLimitProps, TPUserDataDbContext pDB)
        {
            string sRetVal="";

            if( pLimitProps == null || pDB == null )
            { return sRetVal; } 

            // Only SQLite gets a clause. Other providers get "", so no paging is applied there.
            if( pDB.Database.IsSqlite() )
            {
                if( pLimitProps.offset >= 0 && pLimitProps.limit >= 0 )
                {
                    sRetVal += " Limit ";
                    // In SQLite the comma form means "LIMIT offset, count". Offset 20 with limit
                    // 10 returns rows 21–30, and limit 0 returns no rows. A negative offset or
                    // limit adds no clause.
                    sRetVal += string.Format( " {0}, {1} ", pLimitProps.offset, pLimitProps.limit );
                }
            }

            return sRetVal;
        }

        /// <summary>
        /// These values are compared case-insensitively. Neither converter method has a branch for
        /// boolean, bool or bit, so those attach no converter.
        /// </summary>
        public static string DB_DATATYPE_DECIMAL    = "decimal"; 
        public static string DB_DATATYPE_STRING     = "string";
        public static string DB_DATATYPE_VARCHAR    = "varchar";
        public static string DB_DATATYPE_INT        = "int";
        public static string DB_DATATYPE_BOOLEAN    = "boolean"; 
        public static string DB_DATATYPE_BOOL       = "bool"; 
        public static string DB_DATATYPE_BIT        = "bit";  
        public static string DB_DATATYPE_DATETIME   = "datetime";

        /// <summary>
        /// Adds a value converter property to a constructed model type, the arg is typically passed to methods such as OnModelCreating, specifically
        /// using the pattern entityType.getProperty("<property name>"), thru which we get the pProp variable of type PropertyBuilder.
        /// The value converters we use are custom string-to-type converters. The last parameter provided is used to determine which converter type
        /// to use - for instance, to convert from/to string to decimal, use a converter type of Tp.DB_DATATYPE_DECIMAL.
        /// For more information on the Value Converter feature available in EF Core 2.1, please see
        ///     https://docs.microsoft.com/en-us/ef/core/modeling/value-conversions
        ///     https://github.com/aspnet/EntityFramework/pull/8692
        /// </summary>
        /// <param name="pProp">The property to which the value converter should be attached to - you can pass in null to this method in which
        /// case this method simply returns.</param>
        /// <param name="sDbDataType">The db data type - can be the empty string (in which case the value converter is not hooked up, assuming that the
        /// type T is the same as the underlying database type that will be used to map and create the table store) or not - see the static string type
        /// constants that start with the prefix DB_DATATYPE.</param>
        public static void addConverterToStringField(PropertyBuilder pProp, string sDbDataType)
        {
            if( pProp == null )
            { return; } 

            // Any exception from HasConversion is swallowed and the method returns normally, so a
            // rejected converter is never reported to the caller.
            try
            {
                // A null or empty type attaches no converter, and so does any type with no branch
                // below.
                if( sDbDataType != null && !sDbDataType.Equals("") )
                {
                    if( sDbDataType.Equals( DB_DATATYPE_DECIMAL, StringComparison.InvariantCultureIgnoreCase ) )
                    {
                        // The entity property must be decimal; it is stored as a string.
                        // IntToStringConverter and DateTimeToStringConverter below do the same for
                        // int and DateTime properties.
                        var converter = new DecimalToStringConverter();
                        pProp.HasConversion( converter );
                    }
                    else if( sDbDataType.Equals( DB_DATATYPE_INT, StringComparison.InvariantCultureIgnoreCase ) )
                    {
                        var converter = new IntToStringConverter();
                        pProp.HasConversion( converter );
                    }
                    else if( sDbDataType.Equals( DB_DATATYPE_STRING, StringComparison.InvariantCultureIgnoreCase ) ||
                              sDbDataType.Equals( DB_DATATYPE_VARCHAR, StringComparison.InvariantCultureIgnoreCase ) )
                    {
                        // This string-to-string casting converter leaves the value unchanged.
                        var converter = new CastingConverter<string, string>();
                        pProp.HasConversion( converter );
                    }
                    else if( sDbDataType.Equals( DB_DATATYPE_DATETIME, StringComparison.InvariantCultureIgnoreCase ) )
                    {
                        var converter = new DateTimeToStringConverter();
                        pProp.HasConversion( converter );
                    }
                }
            }
            catch( Exception exc )
            {
                // do nothing
            }
        }

        /// <summary>
        /// Adds a value converter property to a constructed model type, the arg is typically passed to methods such as OnModelCreating, specifically
        /// using the pattern entityType.getProperty("<property name>"), thru which we get the pProp variable of type PropertyBuilder.
        /// ***** IMPORTANT NOTE: THIS METHOD SHOULD BE CALLED *** ONLY ** FOR INT PRIMARY KEY FIELDS!!! ****
        /// The value converters we use are custom int-to-type converters. The last parameter provided is used to determine which converter type
        /// to use - for instance, to convert from/to string to decimal, use a converter type of Tp.DB_DATATYPE_DECIMAL.
        /// For more information on the Value Converter feature available in EF Core 2.1, please see
        ///     https://docs.microsoft.com/en-us/ef/core/modeling/value-conversions
        ///     https://github.com/aspnet/EntityFramework/pull/8692
        /// </summary>
        /// <param name="pProp">The property to which the value converter should be attached to - you can pass in null to this method in which
        /// case this method simply returns.</param>
        /// <param name="sDbDataType">The db data type - can be the empty string (in which case the value converter is not hooked up, assuming that the
        /// type T is the same as the underlying database type that will be used to map and create the table store) or not - see the static string type
        /// constants that start with the prefix DB_DATATYPE.</param>
        public static void addConverterToIntField(PropertyBuilder pProp, string sDbDataType)
        {
            if( pProp == null )
            { return; } 

            try
            {
                if( sDbDataType != null && !sDbDataType.Equals("") )
                {
                    // There is no branch for DB_DATATYPE_INT, so an int key with an int column
                    // gets no converter.
                    if( sDbDataType.Equals( DB_DATATYPE_DECIMAL, StringComparison.InvariantCultureIgnoreCase ) )
                    {
                        // temporary int values are generated for keys that have not been assigned yet
                        var converter = new CastingConverter<int, decimal>(
                            new ConverterMappingHints( valueGeneratorFactory: (p, t) => new TemporaryIntValueGenerator() ) );
                        pProp.HasConversion( converter );
                    }
                    else if( sDbDataType.Equals( DB_DATATYPE_STRING, StringComparison.InvariantCultureIgnoreCase ) ||
                              sDbDataType.Equals( DB_DATATYPE_VARCHAR, StringComparison.InvariantCultureIgnoreCase ) )
                    {
                        // The int key is stored as text.
                        var converter = new CastingConverter<int, string>();
                        pProp.HasConversion( converter );
                    }
                    else if( sDbDataType.Equals( DB_DATATYPE_DATETIME, StringComparison.InvariantCultureIgnoreCase ) )
                    {
                        var converter = new DateTimeToStringConverter();
                        pProp.HasConversion( converter );
                    }
                }
            }
            catch( Exception exc )
            {
                // do nothing
            }
        }

        #endregion //"START: Static Helper Methods [LINQ, ModelMapper, SQL Query Helper, DataMapper Methods etc"

    }

}
