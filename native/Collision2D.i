// SWIG interface: the C# signatures that src/Collision2D.cs calls through Collision2DPINVOKE.
%module Collision2D
%{
#include "Collision2D.h"
%}
%include "typemaps.i"

%apply void *VOID_INT_PTR { void *, void **, Point * }
%apply int &INOUT { int & }
%apply bool &INOUT { bool & }
// ObjectAttribute is the C# struct passed by ref; SWIG's reference typemap keeps its null check.
%typemap(imtype) ObjectAttribute & "ref ObjectAttribute"
%typemap(cstype) ObjectAttribute & "ref ObjectAttribute"
%typemap(csin) ObjectAttribute & "ref $csinput"
%ignore Point;
%ignore ObjectAttribute;

%include "Collision2D.h"
