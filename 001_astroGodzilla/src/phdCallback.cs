/*
 * Signature for callbacks that receive a single untyped result object.
 */
namespace astroGodzilla {
  public delegate void phdCallback(object result);
}
