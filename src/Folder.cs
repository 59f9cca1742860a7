/*
 * Enumerates two folder choices, Direct and Screenshots.
 */
using UnityEngine;

public enum Folder {
    Direct,
    Screenshots
}
