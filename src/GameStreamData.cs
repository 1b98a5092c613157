/*
 * XML-serializable lists of names and paths: _main, two dictionaries mapping a name to a list of
 * paths, and _atlasTextures. RemoveFilesPaths rewrites every path list in _neededBundles and
 * _bundles to bare file names. Replacement lists are gathered first and assigned after each loop,
 * so neither dictionary is changed while it is being enumerated.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System;

[XmlRootAttribute("GameStreamData")]
public class GameStreamData 
{
	public List<string> _main = new List<string>();
	public XmlDictionary<string, List<string> > _neededBundles = new XmlDictionary<string, List<string> >();
	public XmlDictionary<string, List<string> > _bundles = new XmlDictionary<string, List<string> >();
	public List<string> _atlasTextures = new List<string>();

    public void RemoveFilesPaths()
    {
        List<KeyValuePair<string, List<string>>> kvpsToReplace = new List<KeyValuePair<string, List<string>>>();
        foreach (KeyValuePair<string, List<string>> kvp in _neededBundles)
        {
            List<string> newList = new List<string>();
            foreach (string path in kvp.Value)
            {
                int lastSlashIndex = path.LastIndexOf('/');
                // For example, "Assets/Bundles/level1.unity3d" becomes "level1", and "a/b.c.d"
                // becomes "b.c" because only the last dot counts. With no slash, the index is -1,
                // Remove(0, 0) runs, and the path is kept whole.
                string withoutFilePath = path.Remove(0, lastSlashIndex + 1);
                int lastDotIndex = withoutFilePath.LastIndexOf('.');
                // With no dot, LastIndexOf gives -1 and the name is kept whole.
                if (lastDotIndex >= 0)
                    withoutFilePath = withoutFilePath.Remove(lastDotIndex, withoutFilePath.Length - lastDotIndex);
                newList.Add(withoutFilePath);
            }
            kvpsToReplace.Add(new KeyValuePair<string, List<string>>(kvp.Key, newList));
        }
        foreach (KeyValuePair<string, List<string>> kvp in kvpsToReplace)
        {
            _neededBundles[kvp.Key] = kvp.Value;
        }
        // Clearing the list lets it be reused for _bundles below.
        kvpsToReplace.Clear();

        // Applies the same directory and extension stripping to _bundles.
        foreach (KeyValuePair<string, List<string>> kvp in _bundles)
        {
            List<string> newList = new List<string>();
            foreach (string path in kvp.Value)
            {
                int lastSlashIndex = path.LastIndexOf('/');
                string withoutFilePath = path.Remove(0, lastSlashIndex + 1);
                int lastDotIndex = withoutFilePath.LastIndexOf('.');
                if (lastDotIndex >= 0)
                    withoutFilePath = withoutFilePath.Remove(lastDotIndex, withoutFilePath.Length - lastDotIndex);
                newList.Add(withoutFilePath);
            }
            kvpsToReplace.Add(new KeyValuePair<string, List<string>>(kvp.Key, newList));
        }
        foreach (KeyValuePair<string, List<string>> kvp in kvpsToReplace)
        {
            _bundles[kvp.Key] = kvp.Value;
        }
        kvpsToReplace.Clear();
    }
}
