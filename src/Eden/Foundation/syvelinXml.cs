/*
 * Wraps System.Xml parsing and node reads so that errors are logged through Console.WriteLine and
 * turned into a null document or an empty string instead of exceptions.
 */
using System;
using System.Xml;

namespace syvelin {
    public static class syvelinXml {
        public static XmlDocument      Parse(string xmlData) {
            XmlDocument _root = new XmlDocument();

            try {
                _root.LoadXml(xmlData);
            }
            catch (Exception e) {
                _root = null;
                Console.WriteLine("Xml Parse " + e);
            }

            return _root;
        }

        public static string           GetNodeName(XmlNode node) {
            string _name = string.Empty;

            try {
                _name = node.Name;
            }
            catch (Exception e) {
                Console.WriteLine("Xml Node " + e);
            }

            return _name;
        }

        public static string           GetAttributeValue(XmlNode node, string attribute) {
            string _attribute = string.Empty;

            try {
                // When the attribute is missing, the indexer returns null and the Value access
                // throws. That exception is caught, so the result is an empty string.
                _attribute = node.Attributes[attribute].Value;
            }
            catch (Exception e) {
                Console.WriteLine("Xml Attribute " + e);
            }

            return _attribute;
        }

        public static string           GetNodeValue(XmlNode node) {
            string _value = string.Empty;

            try {
                // XmlNode.Value is null for element nodes, so this can return null rather than an
                // empty string.
                _value = node.Value;
            }
            catch (Exception e) {
                Console.WriteLine("Xml Node " + e);
            }

            return _value;
        }
    }
}
