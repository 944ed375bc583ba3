/*
 * Checks the raw file and text before any typed deserialization: the file exists, the text parses
 * as JSON, and no object repeats a property name. Failures throw FeatureConfigException, except a
 * missing file, which throws FileNotFoundException.
 */
using FeatureConfig.Core.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace FeatureConfig.Core.Validators
{
    public class JsonValidator
    {
        /// <summary>
        /// Validates that file exists
        /// </summary>
        /// <param name="path"></param>
        public void FileExist(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File [" + path + "] does not exists");
            }
        }

        /// <summary>
        /// Validates if string is valid json
        /// </summary>
        /// <param name="json"></param>
        public void IsValid(string json)
        {
            // Null, empty or whitespace-only text fails before any parsing.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new FeatureConfigException("Json string not provided");
            }

            json = json.Trim();
            // Only text that starts and ends with a brace or bracket after trimming reaches the
            // parser; a bare value such as 42 or "x" fails here.
            if ((json.StartsWith("{") && json.EndsWith("}")) || (json.StartsWith("[") && json.EndsWith("]")))
            {
                try
                {
                    JToken.Parse(json);
                }
                catch (Exception e)
                {
                    throw new FeatureConfigException("Unable to parse provided json", new JsonException("Unable to parse provided json", e));
                }
            }
            else
            {
                throw new FeatureConfigException("Json string starts or ends with unsupported character", new JsonException("Json string starts or ends with unsupported character"));
            }
        }

        /// <summary>
        /// Validates that there is not duplication in json
        /// </summary>
        /// <param name="json"></param>
        public void NoDuplication(string json)
        {
            try
            {
                // DuplicatePropertyNameHandling.Error throws when one object repeats a name, while
                // the same name in different objects is allowed. JObject.Parse also requires a
                // root object, so a root array that passed IsValid fails here and is reported as
                // duplication.
                JObject.Parse(json, new JsonLoadSettings { DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Error });
            }
            catch(Exception e)
            {
                throw new FeatureConfigException("Duplication found", e);
            }
        }
    }
}
