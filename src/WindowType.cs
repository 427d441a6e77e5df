/*
 * Four window categories; Normal is zero, so an unset field defaults to it.
 */
using UnityEngine;

public enum WindowType
{
    Normal,
    Modal,
    Tips,
    System,
}
