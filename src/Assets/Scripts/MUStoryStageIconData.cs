/*
 * Pairs a costume type string with a sprite, serializable for Unity inspectors.
 */
using System;
using UnityEngine;

namespace MUStory {
    [Serializable]
    public class StageIconData {
        public string costumeType;
        public Sprite icon;
    }
}
