/*
 * Static helpers for an XML transaction store: they read or overwrite an index attribute on the
 * transactions element and fetch the inner XML of the transaction element whose index attribute
 * matches a number.
 */
using System;
using System.Xml;
using TellaDor.Exceptions;

public class WSFakeReader
{
    #region Node names

    private const string TRANSACTIONS_QUERY = "/transactions";
	private const string TRANSACTION_QUERY = "/transactions/transaction";
    
    #endregion

    #region Attribute names

    private const string INDEX_ATTRIBUTE_NAME = "index";
    #endregion

    /// <summary>
    /// Reads the index of the transaction.
    /// </summary>
    /// <param name="xmlDocument">The XML document.</param>
    /// <returns></returns>
    public static int ReadTransactionIndex(XmlDocument xmlDocument)
    {
		XmlNodeList nodeList = xmlDocument.SelectNodes(TRANSACTIONS_QUERY);
		foreach(XmlNode node in nodeList) 
		{
			if (node.Attributes[INDEX_ATTRIBUTE_NAME] != null)
			{
				// The first transactions node that has an index attribute wins, and a non-numeric
				// value makes Int32.Parse throw.
				return Int32.Parse(node.Attributes[INDEX_ATTRIBUTE_NAME].Value);
			}    
		}
        
        // With no index attribute anywhere, the index reads as 0.
        return 0;
    }

    public static void WriteTransactionIndex(ref XmlDocument xmlDocument, int index)
    {
		XmlNodeList nodeList = xmlDocument.SelectNodes(TRANSACTIONS_QUERY);
		foreach(XmlNode node in nodeList) 
		{
			if (node.Attributes[INDEX_ATTRIBUTE_NAME] != null)
			{
				// Only an existing attribute is updated; if none exists, the document is left
				// unchanged.
				node.Attributes[INDEX_ATTRIBUTE_NAME].Value = index.ToString();
				break;
			}
		}
    }

    public static string ReadTransactionOfIndex(XmlDocument xmlDocument, int index)
    {
        // For index 3 the query is /transactions/transaction[@index='3'].
        string xPathQuery = TRANSACTION_QUERY + "[@" + INDEX_ATTRIBUTE_NAME + "='" + index + "']";

        XmlNodeList nodeList = xmlDocument.SelectNodes(xPathQuery);

        foreach (XmlNode node in nodeList)
        {
            // Only the first match is returned.
            return node.InnerXml;
        }
        
        return String.Empty;
    }
}
