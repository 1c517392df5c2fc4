// Lo que comparten las calculadoras: cada página define CAMPOS (los id de sus campos) y
// resultado(valores), que devuelve el texto que se muestra.

// Los valores como números, o null si alguno está vacío o no es un número.
function numeros(valores) {
  var n = valores.map(function (v) { return String(v).trim() === "" ? NaN : Number(v); });
  return n.some(isNaN) ? null : n;
}

// Lee los campos de la página y muestra el texto del resultado.
function calcular() {
  var valores = CAMPOS.map(function (id) { return document.getElementById(id).value; });
  document.getElementById("resultado").textContent = resultado(valores);
}
