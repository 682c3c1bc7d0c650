/*
 * Builds translationContent from content by passing each character that follows a space through
 * String_FirstCharToUpper and then deleting the spaces.
 */
using System.Collections.Generic;
using DltFramework;
using UnityEngine;

public class TranslationSceneComponent : SceneComponent
{
    public string content;

    public string translationContent;

    public void Translation()
    {
        // Stores the index after each space: in "ab cd" the space at 2 gives 3, so only 'c' goes
        // through the helper before the space is removed.
        List<int> spaceIndex=new List<int>();
        for (int i = 0; i < content.Length; i++)
        {
            if (content[i] == ' ')
            {
                spaceIndex.Add(i + 1);
            }
        }
        
        translationContent = "";

        for (int i = 0; i < content.Length; i++)
        {
            if (spaceIndex.Contains(i))
            {
                translationContent+=DataFrameComponent.String_FirstCharToUpper(content[i].ToString());
            }
            else
            {
                translationContent+=content[i].ToString();
            }
        }

        translationContent = translationContent.Replace(" ", "");
    }

    public override void StartComponent()
    {
    }

    public override void EndComponent()
    {
    }
}
