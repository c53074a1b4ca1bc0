/*
 * Thin helpers over fastJSON that parse text into nested Dictionary and List objects and cast
 * nodes to those types. Parse and ParseAsArray log and return null on malformed input, or when the
 * root has the other shape. The cast helpers return null for a wrong type instead of throwing.
 */
using System;
using System.Collections.Generic;
using syvelin;
using fastJSON;
using UnityEngine;

namespace syvelin {
    public static class syvelinJson {
        public static Dictionary<string, object> Parse(string jsonData) {
            Dictionary<string, object> _root = null;

            try {
                _root = JSON.Parse(jsonData) as Dictionary<string, object>;
            }
            catch (Exception e) {
                Console.WriteLine("Json Parse " + e);
            }

            return _root;
        }

        public static List<object> ParseAsArray(string jsonData) {
            List<object> _root = null;

            try {
                _root = JSON.Parse(jsonData) as List<object>;
            }
            catch (Exception e) {
                Console.WriteLine("Json Parse " + e);
            }

            return _root;
        }

        /// <summary>
        /// An out-of-range index throws here, and GetValueAsString throws on null, because neither
        /// method catches.
        /// </summary>
        public static Dictionary<string, object> GetNodeAt(List<object> array, int index) {
            return array[index] as Dictionary<string, object>;
        }

        public static string                     GetValueAsString(object value) {
            return value.ToString();
        }

        public static Dictionary<string, object> GetNode(object value) {
            return value as Dictionary<string, object>;
        }

        public static List<object>               GetArray(object node) {
            return node as List<object>;
        }
    }
}
