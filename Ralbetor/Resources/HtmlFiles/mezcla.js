// La regla de las soluciones hipertónicas/hipotónicas y de las glucosadas: cada página pone sus
// concentraciones por defecto.
var CAMPOS = ["volumen", "deseada", "baja", "alta"];
var MENSAJE = "Escribe un número válido en cada campo.";

// Mezcla de dos soluciones C1 < C2 para obtener el volumen V a la concentración C:
// V2 = V × (C − C1) ÷ (C2 − C1); V1 = V − V2.
function mezcla(volumen, deseada, baja, alta) {
  var v2 = volumen * (deseada - baja) / (alta - baja);
  return { v1: volumen - v2, v2: v2 };
}

function resultado(valores) {
  var n = numeros(valores);
  if (!n) return MENSAJE;
  var m = mezcla(n[0], n[1], n[2], n[3]);
  return m.v1.toFixed(1) + " ml al " + n[2] + " % y " + m.v2.toFixed(1) + " ml al " + n[3] + " %";
}
