/*
 * Three file UI modes: saving a file, loading a file, loading a PNG.
 */
using UnityEngine;

public enum FileUIType
{
    SaveFile,
    LoadFile,
    LoadPng,
}
