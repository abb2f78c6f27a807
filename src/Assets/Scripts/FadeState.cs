using UnityEngine;
using UnityEngine.UI;
using TMPro;

enum FadeState { Default, FadeIn, FadeOut }
