/*
 * Delegate type for a parameterless method that returns a ChapterMapInfo.
 */
using UnityEngine;

public delegate ChapterMapInfo SetChapterMapInfo();
