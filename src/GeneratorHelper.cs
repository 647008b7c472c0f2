/*
 * A marker subclass. MultiGenerator uses children carrying it as placement anchors, and cleaning
 * keeps them.
 */
using UnityEngine;

public class GeneratorHelper : Generator {
}
